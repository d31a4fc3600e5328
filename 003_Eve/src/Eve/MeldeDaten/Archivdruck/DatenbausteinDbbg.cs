using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Quanedex.Entities;
using log4net;
using System.Globalization;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbbg : IDatenbaustein
    {
        private static readonly ILog _log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Feldspezifikationen Datenbaustein Prüfung Beitragsberechnung
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> _fieldSpec00 =
            new Dictionary<string, FeldSpec>(StringComparer.OrdinalIgnoreCase)
            {
                {"KE", new FeldSpec( 1,  4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                {"KENNZST", new FeldSpec( 5,  5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZ-STORNO")},
                {"KENNZBBGÜ", new FeldSpec( 6,  6, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KENNZBBGÜ", "KENNZEICHEN-BBG-ÜBERSCHREITUNG")},
                {"VKVEG", new FeldSpec( 7, 12, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VKVEG", "VERMINDERTES-KV-PFLICHTIGES-ARBEITSENTGELT")},
                {"VRVEG", new FeldSpec(13, 18, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VRVEG", "VERMINDERTES-RV-PFLICHTIGES-ARBEITSENTGELT")},
                {"VAVEG", new FeldSpec(19, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VAVEG", "VERMINDERTES-AV-PFLICHTIGES-ARBEITSENTGELT")},
                {"ZRBG", new FeldSpec(25, 32, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUM-BEGINN")},
                {"ZREN", new FeldSpec(33, 40, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUM-ENDE")},
                {"KVAG", new FeldSpec(41, 46, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KVAG", "BEITRAG-KV-ARBEITGEBER-ANTEIL")},
                {"KVAN", new FeldSpec(47, 52, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KVAN", "BEITRAG-KV-ARBEITNEHMER-ANTEIL")},
                {"KVSO", new FeldSpec(53, 58, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KVSO", "BEITRAG-KV-ARBEITNEHMER-ANTEIL MIT SOZIALAUSGLEICH")},
                {"PVAG", new FeldSpec(59, 64, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PVAG", "BEITRAG-PV-ARBEITGEBER-ANTEIL")},
                {"PVAN", new FeldSpec(65, 70, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PVAN", "BEITRAG-PV-ARBEITNEHMER-ANTEIL")},
                {"RVAG", new FeldSpec(71, 76, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "RVAG", "BEITRAG-RV-ARBEITGEBER-ANTEIL")},
                {"RVAN", new FeldSpec(77, 82, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "RVAN", "BEITRAG-RV-ARBEITNEHMER-ANTEIL")},
                {"AVAG", new FeldSpec(83, 88, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVAG", "BEITRAG-AV-ARBEITGEBER-ANTEIL")},
                {"AVAN", new FeldSpec(89, 94, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVAN", "BEITRAG-AV-ARBEITNEHMER-ANTEIL")},
                {"KENNZRK", new FeldSpec(95, 95, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRK", "KENNZ-RECHTSKREIS")},
            };

        /// <summary>
        /// Feldspezifikationen Datenbaustein Dauerhafte Bereitstellung der gesetzlichen Grundlagen
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> _fieldSpec01 =
            new Dictionary<string, FeldSpec>(StringComparer.OrdinalIgnoreCase)
            {
                {"KE", new FeldSpec( 1,  4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                {"KENNZST", new FeldSpec( 5,  5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZ-STORNO")},
                {"GAEGKV", new FeldSpec(6, 12, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEGKV", "LAUFENDES GESAMT-ENTGELT KV")},
                {"GAEGRV", new FeldSpec(13, 19, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEGRV", "LAUFENDES GESAMT-ENTGELT RV")},
                {"GAEGALV", new FeldSpec(20, 26, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEGALV", "LAUFENDES GESAMT-ENTGELT ALV")},
                {"EGAKV", new FeldSpec(27, 33, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGAKV", "EINMALIG GEZAHLTES ENTGELT KV")},
                {"EGARV", new FeldSpec(34, 40, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGARV", "EINMALIG GEZAHLTES ENTGELT RV")},
                {"EGAALV", new FeldSpec(41, 47, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGAALV", "EINMALIG GEZAHLTES ENTGELT ALV")},
                {"ZRBG", new FeldSpec(48, 55, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUM-BEGINN")},
                {"ZREN", new FeldSpec(56, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUM-ENDE")},
                {"KENNZRK", new FeldSpec(64, 64, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRK", "KENNZ-RECHTSKREIS")},
                {"RESERVE", new FeldSpec(65, 95, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE")},
            };

        /// <summary>
        /// Feldspezifikationen Datenbaustein Dauerhafte Bereitstellung der gesetzlichen Grundlagen ab 1.1.2013
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> _fieldSpec02 =
            new Dictionary<string, FeldSpec>(StringComparer.OrdinalIgnoreCase)
            {
                {"KE", new FeldSpec( 1,  4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                {"KENNZST", new FeldSpec( 5,  5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZ-STORNO")},
                {"GAEGKV", new FeldSpec(6, 12, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEGKV", "LAUFENDES GESAMT-ENTGELT KV")},
                {"GAEGRV", new FeldSpec(13, 19, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEGRV", "LAUFENDES GESAMT-ENTGELT RV")},
                {"GAEGALV", new FeldSpec(20, 26, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEGALV", "LAUFENDES GESAMT-ENTGELT ALV")},
                {"EGAKV", new FeldSpec(27, 33, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGAKV", "EINMALIG GEZAHLTES ENTGELT KV")},
                {"EGARV", new FeldSpec(34, 40, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGARV", "EINMALIG GEZAHLTES ENTGELT RV")},
                {"EGAALV", new FeldSpec(41, 47, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGAALV", "EINMALIG GEZAHLTES ENTGELT ALV")},
                {"ZRBG", new FeldSpec(48, 55, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUM-BEGINN")},
                {"ZREN", new FeldSpec(56, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUM-ENDE")},
                {"KENNZRK", new FeldSpec(64, 64, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRK", "KENNZ-RECHTSKREIS")},
                {"SVTG", new FeldSpec(65, 66, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "SVTG", "SV-TAGE")},
                {"KENNZKVL", new FeldSpec(67, 67, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZKVL", "KENNZ-KV LAUFENDES ARBEITSENTGELT")},
                {"KENNZRVL", new FeldSpec(68, 68, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRVL", "KENNZ-RV LAUFENDES ARBEITSENTGELT")},
                {"KENNZALVL", new FeldSpec(69, 69, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZALVL", "KENNZ-ALV LAUFENDES ARBEITSENTGELT")},
                {"KENNZKVE", new FeldSpec(70, 70, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZKVL", "KENNZ-KV EINMALZAHLUNG")},
                {"KENNZRVE", new FeldSpec(71, 71, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRVE", "KENNZ-RV EINMALZAHLUNG")},
                {"KENNZALVE", new FeldSpec(72, 72, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZALVE", "KENNZ-ALV EINMALZAHLUNG")},
                {"RESERVE", new FeldSpec(73, 95, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE")},
            };

        /// <summary>
        /// Liste der definierten Fehler
        /// </summary>
        private static readonly Dictionary<string, FehlerSpezifikation> _fehlerSpez = GetFehlerSpezifikation();

        private readonly Dictionary<string, FeldSpec> _fieldSpec;

        public DatenbausteinDbbg([NotNull] IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            if (String.IsNullOrWhiteSpace(Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
            Version = GetVersion(owner);
            _fieldSpec = GetFieldSpecifications(owner);
        }

        private string Satz
        {
            get { return Owner.Satz; }
        }

        public int Offset { get; private set; }
        public int Version { get; private set; }

        private static Dictionary<string, FeldSpec> GetFieldSpecifications(IDatensatz record)
        {
            int version = GetVersion(record);
            switch (version)
            {
                case 0:
                    return _fieldSpec00;
                case 1:
                    return _fieldSpec01;
                case 2:
                    return _fieldSpec02;
                default:
                    throw new NotSupportedException(
                        String.Format("Der Datenbaustein in der Version {0:D2} wird nicht unterstützt.", version));
            }
        }

        private static int GetVersion(IDatensatz record)
        {
            DateTime dsErstellung = DateTime.ParseExact(record.Owner.DatensaetzeVosz.Last().DatumErstellung.Substring(0, 8), "yyyyMMdd", CultureInfo.CurrentCulture);
            if (dsErstellung < new DateTime(2013, 01, 01))
            {
                return 0; // Versionsnummern werden im Datensatz vor 2013 nicht benutzt
            }
            else
            {
                return record.Version;
            }
        }

        public static DatenbausteinInfo<T> CreateInfo<T>([NotNull] Func<T, bool> istVorhanden) where T : IDatensatz
        {
            return new DatenbausteinInfo<T>(istVorhanden, rec => GetFieldSpecifications(rec).Select(x => x.Value.EndPos).Max())
            {
                Kennzeichen = "DBBG",
                Datentyp = typeof (DatenbausteinDbbg)
            };
        }

        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            return new Dictionary<string, FehlerSpezifikation>(StringComparer.OrdinalIgnoreCase)
            {
                { "DBBG001", new FehlerSpezifikation("DBBG001", "KE", "Zulässig ist „DBBG“.") },
                { "DBBG910", new FehlerSpezifikation("DBBG910", "KE", "Zulässig ist nur die Datenlänge 95.") },
                { "DBBG010", new FehlerSpezifikation("DBBG010", "KENNZST", "Zulässig ist „N“ oder „J“.") },
                { "DBBG040", new FehlerSpezifikation("DBBG040", "KENNZBBGÜ", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG050", new FehlerSpezifikation("DBBG050", "VKVEG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG060", new FehlerSpezifikation("DBBG060", "VRVEG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG070", new FehlerSpezifikation("DBBG070", "VAVEG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG080", new FehlerSpezifikation("DBBG080", "ZRBG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG081", new FehlerSpezifikation("DBBG081", "ZRBG", "Zulässig sind logisch richtige Datumsangaben.") },
                { "DBBG082", new FehlerSpezifikation("DBBG082", "ZRBG", "„ZRBG“ darf nicht vor dem 01.01.2012 liegen.") },
                { "DBBG090", new FehlerSpezifikation("DBBG090", "ZREN", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG092", new FehlerSpezifikation("DBBG092", "ZREN", "Ist Feld nicht auf Grundstellung, muss ein logisch richtiges Datum vorhanden sein.") },
                { "DBBG093", new FehlerSpezifikation("DBBG093", "ZREN", "Bei MG 10 (Stelle 076-077 im DSKK) ist nur Grundstellung zulässig.") },
                { "DBBG094", new FehlerSpezifikation("DBBG094", "ZREN", "Bei MG 30 oder 40 (im DSKK) ist Grundstellung nicht zulässig.") },
                { "DBBG095", new FehlerSpezifikation("DBBG095", "ZREN", "Bei MG 30 oder 40 (im DSKK) muss ZREN >= sein als ZRGB.") },
                { "DBBG100", new FehlerSpezifikation("DBBG100", "KVAG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG110", new FehlerSpezifikation("DBBG110", "KVAN", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG120", new FehlerSpezifikation("DBBG120", "KVSO", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG130", new FehlerSpezifikation("DBBG130", "PVAG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG140", new FehlerSpezifikation("DBBG140", "PVAN", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG150", new FehlerSpezifikation("DBBG150", "RVAG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG160", new FehlerSpezifikation("DBBG160", "RVAN", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG170", new FehlerSpezifikation("DBBG170", "AVAG", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG180", new FehlerSpezifikation("DBBG180", "AVAN", "Zulässig sind nur numerische Zeichen.") },
                { "DBBG190", new FehlerSpezifikation("DBBG190", "KENNZRK", "Zulässig ist „W“ oder „O“.") },
            };
        }

        public FehlerInfo GetFehlerInfo([NotNull] string fehlerId)
        {
            try
            {
                FehlerSpezifikation spec;
                if (!_fehlerSpez.TryGetValue(fehlerId, out spec))
                {
                    return null;
                }
                string langFeldName = _fieldSpec[spec.FeldKuerzel].Langbezeichnung;
                string fieldValue = GetFieldByKurzBezeichnung(spec.FeldKuerzel);
                return new FehlerInfo("DBBG", langFeldName, spec.Beschreibung, fehlerId, fieldValue);
            }
            catch
            {
                return null;
            }
        }

        [CanBeNull]
        private string GetField([NotNull] FeldSpec spec)
        {
            int startPos = spec.StartPos + Offset;
            int endPos = spec.EndPos + Offset;
            if (startPos < 0)
            {
                throw new EveException(String.Format("Fehler beim Feldzugriff auf {0}: Anfangsposition kleiner Null", spec.Kurzbezeichnung));
            }
            if (startPos > endPos)
            {
                throw new EveException(String.Format("Fehler beim Feldzugriff auf {0}: Anfangsposition größer als Endposition", spec.Kurzbezeichnung));
            }
            if (endPos > Satz.Length)
            {
                throw new EveException(String.Format("Fehler beim Feldzugriff auf {0}: Endposition hinter Feldende", spec.Kurzbezeichnung));
            }
            return Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
        }

        [CanBeNull]
        private string GetFieldByKurzBezeichnung([NotNull] string kurzBezeichnung, [CallerMemberName] string propertyName = null)
        {
            try
            {
                FeldSpec spec;
                if (_fieldSpec.TryGetValue(kurzBezeichnung, out spec))
                {
                    return GetField(spec);
                }
                _log.WarnFormat("[DatensatzBw02.GetFieldByKurzBezeichnung] Feld {0} ist in der Datei nicht vorhanden.", kurzBezeichnung);
                return null;
            }
            catch (Exception ex)
            {
                string msg = String.Format("Fehler beim Zugriff auf '{0}'", propertyName);
                _log.Error(String.Format("[DatenbausteiDbbg.{0}] {1}", propertyName, msg), ex);
                throw new EveException(msg, ex);
            }
        }

        #region Eigenschaften

        /// <summary>
        /// Kennung: Konstant „DBBG“ zur Feststellung der Zugehörigkeit zum Datenbaustein.
        /// </summary>
        [CanBeNull]
        public string Kennung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.Kennung] Fehler beim Zugriff auf 'Kennung'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'Kennung'", ex);
                }
            }
        }

        /// <summary>
        /// KENNZ-STORNO: Zeichenketten zur Kennzeichnung der Stornierung zu gemeldeten Zeiträumen.
        /// N = Storno wird nicht verwendet
        /// J = Storno wird verwendet
        /// </summary>
        [CanBeNull]
        public string KennzStorno
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.KennzStorno] Fehler beim Zugriff auf 'KennzStorno'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzStorno'", ex);
                }
            }
        }

        /// <summary>
        /// Kennzeichen BBG-Überschreitung: (ab Version 01 nicht mehr verwendet)
        /// Zeichenkette zur Kennzeichnung, ob die Beitragsbemessungsgrenze vorübergehend oder
        /// dauerhaft überschritten ist (Mehrfachbeschäftigung)
        /// 0/N = BBG nicht überschritten
        /// 1/J = voübergehend überschritten, z.B. wegen Mehrfachbeschäftigung
        /// </summary>
        [CanBeNull]
        public string KennzBbgUeberschritten
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("KENNZBBGÜ");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.KennzBbgUeberschritten] Fehler beim Zugriff auf 'KennzBbgUeberschritten'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzBbgUeberschritten'", ex);
                }
            }
        }

        /// <summary>
        /// Verminderte KV- pflichtiges Arbeitsentgelt: (ab Version 01 nicht mehr verwendet)
        /// BBGKVEG mit verringerter Steuerung der Stellung 76 im DSKK
        /// da BBG-Reduzierung.
        /// </summary>
        [CanBeNull]
        public string VermindertesKvPflichtigesArbeitsentgelt
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("VKVEG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.VermindertesKvPflichtigesArbeitsentgelt] Fehler beim Zugriff auf 'VermindertesKvPflichtigesArbeitsentgelt'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'VermindertesKvPflichtigesArbeitsentgelt'", ex);
                }
            }
        }

        /// <summary>
        /// Verminderte RV- pflichtiges Arbeitsentgelt: (ab Version 01 nicht mehr verwendet)
        /// BBGRVEG mit verringerter Steuerung der Stellung 76 im DSKK
        /// da BBG-Reduzierung.
        /// </summary>
        [CanBeNull]
        public string VermindertesRvPflichtigesArbeitsentgelt
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("VRVEG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.VermindertesRvPflichtigesArbeitsentgelt] Fehler beim Zugriff auf 'VermindertesRvPflichtigesArbeitsentgelt'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'VermindertesRvPflichtigesArbeitsentgelt'", ex);
                }
            }
        }

        /// <summary>
        /// Verminderte AV- pflichtiges Arbeitsentgelt: (ab Version 01 nicht mehr verwendet)
        /// BBGAVEG mit verringerter Steuerung der Stellung 76 im DSKK
        /// da BBG-Reduzierung.
        /// </summary>
        [CanBeNull]
        public string VermindertesAvPflichtigesArbeitsentgelt
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("VAVEG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.VermindertesAvPflichtigesArbeitsentgelt] Fehler beim Zugriff auf 'VermindertesAvPflichtigesArbeitsentgelt'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'VermindertesAvPflichtigesArbeitsentgelt'", ex);
                }
            }
        }

        /// <summary>
        /// Zeitraum Beginn: Beginn Zeitraum in Jahr, Monat, Tag (z.B. bei Zeitraumänderung Beginn des geänderten
        /// Zeitraum = Wurzel des ZRN!)
        /// </summary>
        [CanBeNull]
        public string ZeitraumBeginn
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.ZeitraumBeginn] Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                }
            }
        }

        /// <summary>
        /// Zeitraum Ende: Ende Zeitraum in Jahr, Monat, Tag (z.B. bei Zeitraumänderung Grundstellung)
        /// </summary>
        [CanBeNull]
        public string ZeitraumEnde
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.ZeitraumEnde] Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag KV-Arbeitgeber: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag
        /// für KV-Arbeitgeber im Zeitraum ohne Sozialausgleich in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG KV
        /// bis 100% (Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 ab 7.9 = 02 bis 10 im
        /// DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragKvArbeitgeberAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("KVAG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragKvArbeitgeberAnteil] Fehler beim Zugriff auf 'BeitragKvArbeitgeberAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragKvArbeitgeberAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag KV-Arbeitnehmer: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// KV-Arbeitnehmer im Zeitraum ohne Sozialausgleich in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG KV
        /// bis 100% (Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 ab 7.9 = 02 bis 10 im
        /// DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragKvArbeitnehmerAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("KVAN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragKvArbeitnehmerAnteil] Fehler beim Zugriff auf 'BeitragKvArbeitnehmerAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragKvArbeitnehmerAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag KV-Arbeitnehmer mit Sozialausgleich: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// KV-Arbeitnehmer im Zeitraum mit Sozialausgleich in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG KV
        /// bis 100% (Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 ab 7.9 = 02 bis 10 im
        /// DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragKvArbeitnehmerAnteilMitSozialausgleich
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("KVSO");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragKvArbeitnehmerAnteilMitSozialausgleich] Fehler beim Zugriff auf 'BeitragKvArbeitnehmerAnteilMitSozialausgleich'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragKvArbeitnehmerAnteilMitSozialausgleich'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag PV-Arbeitgeber: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// PV-Arbeitgeber im Zeitraum in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG PV
        /// bis 100% (Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 ab 7.9 = 02 bis 10 im
        /// DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragPvArbeitgeberAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("PVAG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragPvArbeitgeberAnteil] Fehler beim Zugriff auf 'BeitragPvArbeitgeberAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragPvArbeitgeberAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag PV-Arbeitnehmer: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// PV-Arbeitnehmer im Zeitraum in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG PV
        /// bis 100% (Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 = 02 bis 10 im DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragPvArbeitnehmerAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("PVAN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragPvArbeitnehmerAnteil] Fehler beim Zugriff auf 'BeitragPvArbeitnehmerAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragPvArbeitnehmerAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag RV-Arbeitgeber: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// RV-Arbeitgeber im Zeitraum in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG RV (West/Ost)
        /// bis 100% ( Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 = 02 bis 10 im DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragRvArbeitgeberAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("RVAG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragRvArbeitgeberAnteil] Fehler beim Zugriff auf 'BeitragRvArbeitgeberAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragRvArbeitgeberAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag RV-Arbeitnehmer: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// RV-Arbeitnehmer im Zeitraum in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG (West / Ost)
        /// bis 100% ( Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 = 02 bis 10 im DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragRvArbeitnehmerAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("RVAN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragRvArbeitnehmerAnteil] Fehler beim Zugriff auf 'BeitragRvArbeitnehmerAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragRvArbeitnehmerAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag AV-Arbeitgeber: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// AV-Arbeitgeber im Zeitraum in
        /// Euro und Cent (West/Ost) - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG AV
        /// bis 100% ( Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 = 02 bis 10 im DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragAvArbeitgeberAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("AVAG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragAvArbeitgeberAnteil] Fehler beim Zugriff auf 'BeitragAvArbeitgeberAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragAvArbeitgeberAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Beitrag AV-Arbeitnehmer: (ab Version 01 nicht mehr verwendet) Anteilige/Gesamtbeitrag für
        /// AV-Arbeitnehmer im Zeitraum in
        /// Euro und Cent - z.B. bei teilweisem Beitragswegfall anteilige Beiträge zw. BBG AV (West/Ost)
        /// bis 100% (Stelle 144 = bis 6.9 = 02 bis 10; Stelle 144-145 = 02 bis 10 im DSKK);
        /// bei beitragsfreien Zeiträumen jeweils in Jahren, Monaten
        /// und Tagen - Beitrag aus Gesamtentgelt
        /// Zur Erläuterung werden z.B. Beiträge
        /// aus Näherung oder
        /// aus Einzelrechensatz, bzw. aus Einmalzahlung weiterverarbeitet)
        /// </summary>
        [CanBeNull]
        public string BeitragAvArbeitnehmerAnteil
        {
            get
            {
                try
                {
                    if (Version > 1) return null;
                    return GetFieldByKurzBezeichnung("AVAN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.BeitragAvArbeitnehmerAnteil] Fehler beim Zugriff auf 'BeitragAvArbeitnehmerAnteil'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragAvArbeitnehmerAnteil'", ex);
                }
            }
        }

        /// <summary>
        /// Kennzeichen Rechtskreiswechsel: W oder O.
        /// (außerdem in Abgabe im Beitragsnachweis für Rest des Kalendermonats ohne Rechtskreisänderung: **)
        /// </summary>
        [CanBeNull]
        public string KennzRechtskreis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZRK");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.KennzRechtskreis] Fehler beim Zugriff auf 'KennzRechtskreis'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzRechtskreis'", ex);
                }
            }
        }

        /// <summary>
        /// Laufendes Gesamt-Entgelt KV: (ab Version 02 ausgewertet)
        /// Gesamt-Entgelt für Beitragsberechnung KV bei werdendem beitragspflichtigen
        /// Arbeitsentgelt (Vollendung 450er Grenze = „laufendes Arbeitsentgelt“)
        /// </summary>
        public decimal? LaufendesGesamtEntgeltKV
        {
            get
            {
                try
                {
                    if (Version < 2) return null;
                    string info = GetFieldByKurzBezeichnung("GAEGKV");
                    if (String.IsNullOrEmpty(info)) return null;
                    return Decimal.Parse(info) / 100M;
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.LaufendesGesamtEntgeltKV] Fehler beim Zugriff auf 'LaufendesGesamtEntgeltKV'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'LaufendesGesamtEntgeltKV'", ex);
                }
            }
        }

        /// <summary>
        /// Laufendes Gesamt-Entgelt RV: (ab Version 02 ausgewertet)
        /// Gesamt-Entgelt für Beitragsberechnung RV bei werdendem beitragspflichtigen
        /// Arbeitsentgelt (Vollendung 450er Grenze = „laufendes Arbeitsentgelt“)
        /// </summary>
        public decimal? LaufendesGesamtEntgeltRV
        {
            get
            {
                try
                {
                    if (Version < 2) return null;
                    string info = GetFieldByKurzBezeichnung("GAEGRV");
                    if (String.IsNullOrEmpty(info)) return null;
                    return Decimal.Parse(info) / 100M;
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.LaufendesGesamtEntgeltRV] Fehler beim Zugriff auf 'LaufendesGesamtEntgeltRV'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'LaufendesGesamtEntgeltRV'", ex);
                }
            }
        }

        /// <summary>
        /// Laufendes Gesamt-Entgelt ALV: (ab Version 02 ausgewertet)
        /// Gesamt-Entgelt für Beitragsberechnung ALV bei werdendem beitragspflichtigen
        /// Arbeitsentgelt (Vollendung 450er Grenze = „laufendes Arbeitsentgelt“)
        /// </summary>
        public decimal? LaufendesGesamtEntgeltALV
        {
            get
            {
                try
                {
                    if (Version < 2) return null;
                    string info = GetFieldByKurzBezeichnung("GAEGALV");
                    if (String.IsNullOrEmpty(info)) return null;
                    return Decimal.Parse(info) / 100M;
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.LaufendesGesamtEntgeltALV] Fehler beim Zugriff auf 'LaufendesGesamtEntgeltALV'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'LaufendesGesamtEntgeltALV'", ex);
                }
            }
        }

        /// <summary>
        /// Einmalig gezahltes Gesamt-Entgelt KV: (ab Version 02 ausgewertet)
        /// Einmaliges Entgelt für Beitragsberechnung KV, wenn für den gleichen Zeitraum eine
        /// Einmalzahlung unter der BBG gezahlt wird,
        /// z.B. 120400 expliziter Rechensatz (= 8 pro Meldung Stelle 111-112 = Sondercode 08)
        /// </summary>
        public decimal? EinmaligGezahltesEntgeltKV
        {
            get
            {
                try
                {
                    if (Version < 2) return null;
                    string info = GetFieldByKurzBezeichnung("EGAKV");
                    if (String.IsNullOrEmpty(info)) return null;
                    return Decimal.Parse(info) / 100M;
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.EinmaligGezahltesEntgeltKV] Fehler beim Zugriff auf 'EinmaligGezahltesEntgeltKV'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'EinmaligGezahltesEntgeltKV'", ex);
                }
            }
        }

        /// <summary>
        /// Einmalig gezahltes Gesamt-Entgelt RV: (ab Version 02 ausgewertet)
        /// Einmaliges Entgelt für Beitragsberechnung RV, wenn für den gleichen Zeitraum eine
        /// Einmalzahlung unter der BBG gezahlt wird,
        /// z.B. 120400 expliziter Rechensatz (= 8 pro Meldung Stelle 111-112 = Sondercode 08)
        /// </summary>
        public decimal? EinmaligGezahltesEntgeltRV
        {
            get
            {
                try
                {
                    if (Version < 2) return null;
                    string info = GetFieldByKurzBezeichnung("EGARV");
                    if (String.IsNullOrEmpty(info)) return null;
                    return Decimal.Parse(info) / 100M;
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.EinmaligGezahltesEntgeltRV] Fehler beim Zugriff auf 'EinmaligGezahltesEntgeltRV'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'EinmaligGezahltesEntgeltRV'", ex);
                }
            }
        }

        /// <summary>
        /// Einmalig gezahltes Gesamt-Entgelt ALV: (ab Version 02 ausgewertet)
        /// Einmaliges Entgelt für Beitragsberechnung ALV, wenn für den gleichen Zeitraum eine
        /// Einmalzahlung unter der BBG gezahlt wird,
        /// z.B. 120400 expliziter Rechensatz (= 8 pro Meldung Stelle 111-112 = Sondercode 08)
        /// </summary>
        public decimal? EinmaligGezahltesEntgeltALV
        {
            get
            {
                try
                {
                    if (Version < 2) return null;
                    string info = GetFieldByKurzBezeichnung("EGAALV");
                    if (String.IsNullOrEmpty(info)) return null;
                    return Decimal.Parse(info) / 100M;
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbbg.EinmaligGezahltesEntgeltALV] Fehler beim Zugriff auf 'EinmaligGezahltesEntgeltALV'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'EinmaligGezahltesEntgeltALV'", ex);
                }
            }
        }

        private int? ToInt32([NotNull] string fieldName, [CallerMemberName] string propertyName = null)
        {
            string info = GetFieldByKurzBezeichnung(fieldName, propertyName);
            if (info == null) return null;
            return Convert.ToInt32(info, 10);
        }

        private bool? ToBool([NotNull] string fieldName, [CallerMemberName] string propertyName = null)
        {
            return ToBool(fieldName, "J", "N", null, propertyName);
        }

        private bool? ToBool([NotNull] string fieldName, [NotNull] string trueValue, [NotNull] string falseValue, [CanBeNull] string nullValue, [CallerMemberName] string propertyName = null)
        {
            string info = GetFieldByKurzBezeichnung(fieldName, propertyName);
            if (info == null) return null;
            if (String.Equals(info, trueValue, StringComparison.OrdinalIgnoreCase)) return true;
            if (String.Equals(info, falseValue, StringComparison.OrdinalIgnoreCase)) return false;
            if (String.IsNullOrWhiteSpace(nullValue) || String.IsNullOrWhiteSpace(info)) return null;
            if (String.Equals(info, nullValue, StringComparison.OrdinalIgnoreCase)) return null;
            throw new EveException(String.Format("DBBG: Das Zeichen {0} kann nicht in einen Boolschen Wert für das Feld {1} (Eigenschaft {2}) umgewandelt werden", info, fieldName, propertyName));
        }

        /// <summary>
        /// SV-Tage: (ab Version 02 gefüllt)
        /// Hat keine weitere Kennzeichenbedeutung, sondern ist Arbeitsmaterial für den
        /// Rentenversicherungsträger bei Bearbeitung von Zwischenmeldungen.
        /// (Wird von der Einzugsstelle nach versicherungsrechtlichem Kalender ermittelt,
        /// sollte aber von Notmeldern, die keine Arbeitsentgelte im Zeitraum haben, selbst
        /// ermittelt werden.)
        /// </summary>
        public int? SVTage
        {
            get
            {
                return ToInt32("SVTG");
            }
        }

        /// <summary>
        /// Laufendes Arbeitsentgelt-KV: (ab Version 02 gefüllt)
        /// ausgelobt am 18.09.2012
        /// J = gilt für den gesamten Zeitraum
        /// N = gilt nicht für den gesamten Zeitraum, d.h. Prüfung der laufenden Arbeitsentgelte der Versicherungszweige ab dem erstmaligen Erreichen der BBG ( je Zeitraum und Versicherungszweig) DEÜV Rundschreiben 35/2012 Punkt 4.4.16
        /// Keine Angabe = kein laufendes Arbeitsentgelt
        /// </summary>
        public bool? IstKVLaufendUeberschritten
        {
            get
            {
                return ToBool("KENNZKVL");
            }
        }

        /// <summary>
        /// Laufendes Arbeitsentgelt-RV: (ab Version 02 gefüllt)
        /// ausgelobt am 18.09.2012
        /// J = gilt für den gesamten Zeitraum
        /// N = gilt nicht für den gesamten Zeitraum, d.h. Prüfung der laufenden Arbeitsentgelte der Versicherungszweige ab dem erstmaligen Erreichen der BBG ( je Zeitraum und Versicherungszweig) DEÜV Rundschreiben 35/2012 Punkt 4.4.16
        /// V = voraussetzungsloser Personenkreis
        /// Keine Angabe = kein laufendes Arbeitsentgelt
        /// </summary>
        public bool? IstRVLaufendUeberschritten
        {
            get
            {
                return ToBool("KENNZRVL", "J", "N", "V");
            }
        }

        /// <summary>
        /// Laufendes Arbeitsentgelt-ALV: (ab Version 02 gefüllt)
        /// ausgelobt am 18.09.2012
        /// J = gilt für den gesamten Zeitraum
        /// N = gilt nicht für den gesamten Zeitraum, d.h. Prüfung der laufenden Arbeitsentgelte der Versicherungszweige ab dem erstmaligen Erreichen der BBG ( je Zeitraum und Versicherungszweig) DEÜV Rundschreiben 35/2012 Punkt 4.4.16
        /// V = voraussetzungsloser Personenkreis
        /// Keine Angabe = kein laufendes Arbeitsentgelt
        /// </summary>
        public bool? IstALVLaufendUeberschritten
        {
            get
            {
                return ToBool("KENNZALVL", "J", "N", "V");
            }
        }

        /// <summary>
        /// Einmalige Zahlungen - KV:  (ab Version 02 gefüllt)
        /// ausgelobt am 18.09.2012, gilt „nur“ für Datensätze Sondercode 08 > 0.00 im Punkt 4.15 – d.h. wenn ein Zeitraum durch mehrere Einmalzahlungen < 450.00€ und > bbg abgedeckt ist
        /// J = die Einmalzahlung darf bis zur BBG Beitragspflichtig geprüft werden
        /// N = Einmalzahlung nicht zulässig, d.h. Sonderzahlung WIRD auf 450,00€ angehoben
        /// </summary>
        public bool? IstKVEinmalUeberschritten
        {
            get
            {
                return ToBool("KENNZKVE");
            }
        }

        /// <summary>
        /// Einmalige Zahlungen - RV-Ost:  (ab Version 02 gefüllt)
        /// ausgelobt am 18.09.2012, gilt „nur“ für Datensätze Sondercode 08 > 0.00 im Punkt 4.15 – d.h. wenn ein Zeitraum durch mehrere Einmalzahlungen < 450.00€ und > bbg abgedeckt ist
        /// J = denn die Einmalzahlung darf bis zur BBG Beitragspflichtig geprüft werden
        /// N = Einmalzahlung nicht zulässig, d.h. Sonderzahlung WIRD auf 450,00€ angehoben
        /// V = voraussetzungsloser Personenkreis
        /// </summary>
        public bool? IstRVEinmalUeberschritten
        {
            get
            {
                return ToBool("KENNZRVE", "J", "N", "V");
            }
        }

        /// <summary>
        /// Einmalige Zahlungen - ALV-Ost:  (ab Version 02 gefüllt)
        /// ausgelobt am 18.09.2012, gilt „nur“ für Datensätze Sondercode 08 > 0.00 im Punkt 4.15 – d.h. wenn ein Zeitraum durch mehrere Einmalzahlungen < 450.00€ und > bbg abgedeckt ist
        /// J = die Einmalzahlung darf bis zur BBG Beitragspflichtig geprüft werden
        /// N = Einmalzahlung nicht zulässig, d.h. Sonderzahlung WIRD auf 450,00€ angehoben
        /// V = voraussetzungsloser Personenkreis
        /// </summary>
        public bool? IstALVEinmalUeberschritten
        {
            get
            {
                return ToBool("KENNZALVE", "J", "N", "V");
            }
        }

        #endregion

        public IDatensatz Owner { get; private set; }
    }
}
