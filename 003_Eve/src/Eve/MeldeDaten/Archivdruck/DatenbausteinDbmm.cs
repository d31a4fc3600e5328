/*
 * Reads the fields of a fixed-width DBMM block out of its parent record's text and describes the
 * error codes that can be reported against them. The constructor picks one of two static field
 * layouts according to the parent record's version. Every field getter and GetFehlerInfo then go
 * through GetFieldByKurzBezeichnung and GetField, which shift the 1-based layout positions by
 * Offset and cut a trimmed substring from the owner's Satz. CreateInfo hands a registry object a
 * block length computed from the same layouts, and GetFehlerInfo combines an error entry with the
 * field's long name and its current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Die Klasse beschreibt den Datenbaustein DBMM normiert
    /// gemäß der Spezifikationen "Archivdruckprozess"
    /// </summary>
    public class DatenbausteinDbmm : IDatenbaustein
    {
        // Lokale Felder
        private static readonly ILog _log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Layout chosen once per instance in the constructor from the owner's version. It refers
        /// to one of the two shared static dictionaries below, so changing its contents would
        /// change every instance whose record has the same version.
        /// </summary>
        private readonly Dictionary<string, FeldSpec> _fieldSpec;

        /// <summary>
        /// Layout for record version 1: each short name maps to 1-based inclusive start and end
        /// positions within the block, a type, an obligation marking, the short name again and a
        /// long name. Position 6 holds KENNZMOME, and the highest end position, 22, fixes the block
        /// length.
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> _fieldSpecs01 = new Dictionary<string, FeldSpec>
            {
                { "KE",        new FeldSpec(1,   4,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "KE",        "KENNUNG")                   },
                { "KENNZST",   new FeldSpec(5,   5,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "KENNZST",   "KENNZ-STORNO")              },
                { "KENNZMOME", new FeldSpec(6,   6,  FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "KENNZMOME", "KENNZ-ABGABE-MONATS-MELDUNG")  },
                { "ZRBG",      new FeldSpec(7,   14, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "ZRBG",      "ZEITRAUM-BEGINN")           },
                { "ZREN",      new FeldSpec(15,  22, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "ZREN",      "ZEITRAUM-ENDE")             }
            };

        /// <summary>
        /// Layout for record version 2. It matches version 1 except that position 6 is RESERVE, so
        /// there is no KENNZMOME key, and any lookup of that key in a version-2 instance fails.
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> _fieldSpecs02 = new Dictionary<string, FeldSpec>
            {
                { "KE",        new FeldSpec(1,   4,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "KE",        "KENNUNG")                   },
                { "KENNZST",   new FeldSpec(5,   5,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "KENNZST",   "KENNZ-STORNO")              },
                { "RESERVE",   new FeldSpec(6,   6,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "RESERVE",   "RESERVE")    },
                { "ZRBG",      new FeldSpec(7,   14, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "ZRBG",      "ZEITRAUM-BEGINN")           },
                { "ZREN",      new FeldSpec(15,  22, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "ZREN",      "ZEITRAUM-ENDE")             }
            };

        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="owner">Elternatz, der diesen Datenbaustein enthält</param>
        /// <param name="offset">Offset, anhand dessen die relativen Positionen des 
        /// Datenbausteins anzupassen sind</param>
        public DatenbausteinDbmm(IDatensatz owner, int offset)
        {
            // Aufrufparameter übernehmen
            Owner = owner;
            Offset = offset;

            // Aufrufparameter prüfen
            if (owner == null) throw new ArgumentNullException("owner");
            // Owner is null-checked before this line because Satz dereferences Owner. Blank record
            // text is rejected here, so later field reads always have text to cut from.
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");

            // Throws NotSupportedException for any version other than 1 or 2, so such a record
            // cannot produce an instance at all.
            _fieldSpec = GetFieldSpecifications(owner);
        }

        #region Interne Hilfsfunktionen zur Physischen Repräsentierung und Lesen der Bausteine

        /// <summary>
        /// Satzinhalt des ElternString
        /// </summary>
        private string Satz
        {
            // Nothing is cached: each field read goes back to Owner.Satz at the time of the call.
            get { return Owner.Satz; }
        }

        // Offset zu dem im Elternsatz stehenden Baustein.
        public int Offset { get; private set; }

        /// <summary>
        /// Maps the record version to its layout. The static dictionaries are returned as they are,
        /// so all instances of one version share the same object.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications(IDatensatz record)
        {
            // Spezifikation abhängig von PSV-Satzversion liefern
            int psvSatzversion = record.Version;
            switch (psvSatzversion)
            {
                case 1:
                    return _fieldSpecs01;
                case 2:
                    return _fieldSpecs02;
            }

            // The version is zero-padded to two digits, so version 3 yields "Version 03" in the
            // message.
            var text = string.Format("DSKK-Datensatz der Version {0:D2} wird nicht unterstützt.", psvSatzversion);
            throw new NotSupportedException(text);
        }


        private static int GetBlockLength(IDatensatz record)
        {
            // Block length is the largest EndPos in the layout. Both versions end at 22, the
            // length the DBMM910 message demands, and an unsupported version throws here as well.
            return GetFieldSpecifications(record).Select(x => x.Value.EndPos).Max();
        }

        public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
        {
            // The length function is passed as a lambda. The layout lookup and its version check
            // therefore run for each record whenever the info object asks for a length, not when
            // CreateInfo is called.
            return new DatenbausteinInfo<T>(istVorhanden, rec => GetBlockLength(rec))
            {
                Kennzeichen = "DBMM",
                Datentyp = typeof(DatenbausteinDbmm)
            };
        }

        #endregion

        #region Fehlerspezifikation

        // Fehlerspezifikation des Datenbausteins
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Maps each error code to the short name of the field it concerns plus the message
            // text. GetFehlerInfo relies on each FeldKuerzel also being a key of the instance's
            // active layout.
            return new Dictionary<string, FehlerSpezifikation>
            {
                {"DBMM001", new FehlerSpezifikation("DBMM001", "KE", @"Zulässig ist „DBMM“.")},
                {"DBMM910", new FehlerSpezifikation("DBMM910", "KE", @"Zulässig ist nur die Datenlänge 22.")},
                {"DBMM010", new FehlerSpezifikation("DBMM010", "KENNZST", @"Zulässig ist „N“ oder „J“.")},
                {
                    "DBMM020",
                    new FehlerSpezifikation("DBMM020", "KENNZMOME", @"Zulässig sind nur numerische Zeichen.")
                },
                {"DBMM021", new FehlerSpezifikation("DBMM021", "KENNZMOME", @"Zulässig sind nur die Werte 1 oder 2.")},
                {"DBMM030", new FehlerSpezifikation("DBMM030", "ZRBG", @"Zulässig sind nur numerische Zeichen.")},
                {
                    "DBMM031",
                    new FehlerSpezifikation("DBMM031", "ZRBG", @"Zulässig sind logisch richtige Datumsangaben.")
                },
                {
                    "DBMM032",
                    new FehlerSpezifikation("DBMM032", "ZRBG", @"„ZRBG“ darf nicht vor dem 01.01.2012 liegen.")
                },
                {"DBMM040", new FehlerSpezifikation("DBMM040", "ZREN", @"Zulässig sind nur numerische Zeichen.")},
                {
                    "DBMM041",
                    new FehlerSpezifikation("DBMM041", "ZREN",
                        @"Ist Feld nicht auf Grundstellung, muss ein logisch richtiges Datum vorhanden sein.")
                },
                {
                    "DBMM042",
                    new FehlerSpezifikation("DBMM042", "ZREN", @"Bei MG 10 (im DSKK) ist nur Grundstellung zulässig.")
                },
                {
                    "DBMM043",
                    new FehlerSpezifikation("DBMM043", "ZREN",
                        @"Bei MG 30 oder 40 (im DSKK) ist Grundstellung nicht zulässig.")
                },
                {
                    "DBMM044",
                    new FehlerSpezifikation("DBMM044", "ZREN",
                        @"Bei MG 30 oder 40 (im DSKK) muss ZREN >= sein als ZRGB.")
                }
            };
        }
        // Statisch angelegte Fehlerspezifikation
        private static readonly Dictionary<string, FehlerSpezifikation> _fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Liefert Informationen über den Fehler
        /// </summary>
        /// <param name="fehlerId">Fehlerkennung</param>
        /// <returns>Objekt mit Informationen über den Fehler</returns>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation spez;
                // An unknown code leaves spez null and falls through to the null return. A null
                // code makes TryGetValue throw, and the catch below turns that into null as well.
                _fehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    // Both of these lookups can throw. On a version-2 record the DBMM020 and
                    // DBMM021 codes name KENNZMOME, which has no layout entry. A record too short
                    // for the field makes GetField throw. In either case the method returns null.
                    string feldLangbezeichnung = _fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    string wert = GetFieldByKurzBezeichnung(spez.FeldKuerzel);

                    return new FehlerInfo("DBMM", feldLangbezeichnung, spez.Beschreibung, fehlerId, wert);
                }
            }
            catch
            {
                // ignore
            }
            // Null stands for every failure: unknown code, field missing from the layout, or a
            // failed read.
            return null;
        }

        #endregion

        #region Interne Hilfsfunktionen

        /// <summary>
        /// Liefert den Inhalt aus Felder unter berücksichtigung Ihrer Position
        /// </summary>
        /// <param name="startPos">Feldanfang</param>
        /// <param name="endPos">Feldende</param>
        /// <returns>Der Feldinhalt</returns>
        private string GetField(int startPos, int endPos)
        {
            // Feldanfang errechnen
            int feldAnf = startPos + Offset;
            // Layout positions are 1-based and inclusive, shifted by Offset. Example: ZRBG is
            // 7..14; with Offset 10 this becomes 17..24, so Substring(16, 8) takes characters 17
            // to 24 of the record.
            int feldEnde = endPos + Offset;

            // Prüfungen
            if (feldAnf < 0) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            if (feldAnf > feldEnde)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // A field ending past the record text raises EveException rather than the exception
            // Substring would throw.
            if (feldEnde > Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // Trim removes leading and trailing whitespace, so a blank-padded field comes back as
            // an empty string.
            return Satz.Substring(feldAnf - 1, feldEnde - feldAnf + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // The indexer throws KeyNotFoundException for a short name that is absent from the
            // chosen layout.
            var field = _fieldSpec[kurzBezeichnung];
            return GetField(field.StartPos, field.EndPos);
        }
        #endregion

        #region Feldzugriffe

        /// <summary>
        /// Liefert den Inhalt des Feldes 'Kennung'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Kennung'</returns>
        public string Kennung
        {
            get
            {
                // Every getter follows this pattern. Any failure from the lookup or the cut is
                // logged with the property name, then rethrown as EveException with the original
                // exception kept as the inner exception.
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbmm.Kennung] Fehler beim Zugriff auf 'Kennung'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'Kennung'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'KennzStorno'
        /// </summary>
        /// <returns>Inhalt des Feldes 'KennzStorno'</returns>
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
                    _log.Error("[DatenbausteinDbmm.KennzStorno] Fehler beim Zugriff auf 'KennzStorno'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzStorno'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'KennzMoMe'
        /// </summary>
        /// <returns>Inhalt des Feldes 'KennzMoMe'</returns>
        public string KennzMoMe
        {
            get
            {
                try
                {
                    // On a version-2 record this key is missing from the layout, so this getter
                    // always ends in an EveException there.
                    return GetFieldByKurzBezeichnung("KENNZMOME");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbmm.KennzMoMe] Fehler beim Zugriff auf 'KennzMoMe'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzMoMe'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'ZeitraumBeginn'
        /// </summary>
        /// <returns>Inhalt des Feldes 'ZeitraumBeginn'</returns>
        public string ZeitraumBeginn
        {
            get
            {
                try
                {
                    // Returns the eight characters at positions 7 to 14 as trimmed text, with no
                    // date parsing.
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbmm.ZeitraumBeginn] Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'ZeitraumEnde'
        /// </summary>
        /// <returns>Inhalt des Feldes 'ZeitraumEnde'</returns>
        public string ZeitraumEnde
        {
            get
            {
                try
                {
                    // ZREN occupies 15..22, the last positions of the block, so a record shorter
                    // than Offset + 22 makes this getter throw.
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbmm.ZeitraumEnde] Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                }
            }
        }


        #endregion

        #region Implementation of IDatenbaustein

        /// <summary>
        /// Der zu dieser Strukturierungsinstanz gehörige Graph-Knoten
        /// </summary>
        public IDatensatz Owner { get; private set; }

        #endregion
    }
}
