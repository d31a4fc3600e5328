using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Ein Datensatz mit dem gemeinsamen Satzkopf (Positionen 1 bis 63) und den Fehlerbausteinen DBFE, die die Annahmestelle
    /// hinter die Felder der Satzart anfügt.
    /// </summary>
    public abstract class DatensatzMitKopf : IDatensatz
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Die Felder des Satzkopfes; Schlüssel ist die Kurzbezeichnung des Feldes.
        /// </summary>
        protected static readonly IReadOnlyDictionary<string, FeldSpec> KopfFelder = new Dictionary<string, FeldSpec>
        {
            { "KE",     new FeldSpec(  1,   4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,                 "KE",     "KENNUNG") },
            { "VFMM",   new FeldSpec(  5,   9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,                 "VFMM",   "VERFAHRENSMERKMAL") },
            { "BBNRAB", new FeldSpec( 10,  24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,                 "BBNRAB", "BBNR-ABSENDER") },
            { "BBNREP", new FeldSpec( 25,  39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,                 "BBNREP", "BBNR-EMPFAENGER") },
            { "VERNR",  new FeldSpec( 40,  41, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,                 "VERNR",  "VERSIONS-NR") },
            { "ED",     new FeldSpec( 42,  61, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,                 "ED",     "DATUM-ERSTELLUNG") },
            { "FEKZ",   new FeldSpec( 62,  62, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,                 "FEKZ",   "FEHLER-KENNZ") },
            { "FEAN",   new FeldSpec( 63,  63, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,                 "FEAN",   "FEHLER-ANZAHL") }
        };

        private readonly IReadOnlyDictionary<string, FeldSpec> fieldSpec;
        private readonly int baseLength;
        private List<DatenbausteinDbfe> datenbausteineDbfe_;

        /// <param name="kennzeichen">Kennung der Satzart.</param>
        /// <param name="bekannteVerfahren">Die Verfahren, deren Datensätze angenommen werden; <c>null</c>: jedes.</param>
        /// <param name="fieldSpec">Die Felder der Satzart (mit dem Satzkopf).</param>
        /// <param name="baseLength">Länge der Felder vor den Datenbausteinen; dahinter folgen die Fehlerbausteine DBFE.</param>
        protected DatensatzMitKopf(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung, string kennzeichen,
            VerfahrensKuerzel[] bekannteVerfahren, IReadOnlyDictionary<string, FeldSpec> fieldSpec, int baseLength)
        {
            Owner = owner;
            this.fieldSpec = fieldSpec;
            this.baseLength = baseLength;

            if (string.IsNullOrWhiteSpace(satz))
            {
                const string msg = "übergebener Datensatz null oder ohne Inhalt";
                log.Error("[" + GetType().Name + "] " + msg);
                throw new ArgumentException(msg, nameof(satz));
            }

            if (bekannteVerfahren != null && Array.IndexOf(bekannteVerfahren, ursprung) < 0)
            {
                const string msg = "das anhand des Verfahrenskürzels angegebene Verfahren wird nicht unterstützt";
                log.Error("[" + GetType().Name + "] " + msg);
                throw new ArgumentException(msg, nameof(ursprung));
            }

            if (!satz.StartsWith(kennzeichen, StringComparison.Ordinal))
            {
                var msg = string.Format("falsche Datensatzkennung ({0} anstatt {1})", satz.Substring(0, Math.Min(4, satz.Length)), kennzeichen);
                log.Error("[" + GetType().Name + "] " + msg);
                throw new ArgumentException(msg, nameof(satz));
            }

            Satz = satz;
            Ursprung = ursprung;
        }

        #region Feldzugriff

        private string GetField(int startPos, int endPos)
        {
            if (startPos < 1) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Eins");
            if (startPos > endPos) throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            if (endPos > Satz.Length) throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            return Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var spec = fieldSpec[kurzBezeichnung];
            return GetField(spec.StartPos, spec.EndPos);
        }

        protected string GetFeld(string kurzBezeichnung, string eigenschaft)
        {
            try
            {
                return GetFieldByKurzBezeichnung(kurzBezeichnung);
            }
            catch (System.Exception ex)
            {
                var msg = "Fehler beim Zugriff auf '" + eigenschaft + "'";
                log.Error("[" + GetType().Name + "." + eigenschaft + "] " + msg, ex);
                throw new EveException(msg, ex);
            }
        }

        #endregion

        #region Felder

        public string Satz { get; private set; }

        public VerfahrensKuerzel Ursprung { get; private set; }

        public MeldeDatensatzDatei Owner { get; private set; }

        /// <summary>Kennung der Satzart.</summary>
        public string Kennung => GetFeld("KE", nameof(Kennung));

        /// <summary>Verfahrensmerkmal (z. B. AGDEU).</summary>
        public string VerfahrensMerkmal => GetFeld("VFMM", nameof(VerfahrensMerkmal));

        /// <summary>Betriebsnummer des Absenders.</summary>
        public string BetriebsNrAbsender => GetFeld("BBNRAB", nameof(BetriebsNrAbsender));

        /// <summary>Betriebsnummer des Empfängers.</summary>
        public string BetriebsNrEmpfaenger => GetFeld("BBNREP", nameof(BetriebsNrEmpfaenger));

        /// <summary>Versionsnummer des Datensatzes.</summary>
        public string VersionsNummer => GetFeld("VERNR", nameof(VersionsNummer));

        /// <summary>Zeitpunkt der Erstellung (JJJJMMTThhmmss und Sekundenbruchteile).</summary>
        public string DatumErstellung => GetFeld("ED", nameof(DatumErstellung));

        /// <summary>Fehlerkennzeichen: 0 = fehlerfrei, 1 = fehlerhaft.</summary>
        public string FehlerKennzeichen => GetFeld("FEKZ", nameof(FehlerKennzeichen));

        /// <summary>Anzahl der Fehler im Datensatz.</summary>
        public int FehlerAnzahl
        {
            get
            {
                var wert = GetFeld("FEAN", nameof(FehlerAnzahl));
                try
                {
                    return int.Parse(wert, NumberStyles.None, CultureInfo.InvariantCulture);
                }
                catch (System.Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerAnzahl': kein numerischer Wert (" + wert + ")";
                    log.Error("[" + GetType().Name + ".FehlerAnzahl] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        public int Version => Convert.ToInt32(VersionsNummer, 10);

        public bool HasErrors => FehlerKennzeichen == "1";

        #endregion

        #region Datenbausteine

        /// <summary>
        /// Die Fehlerbausteine DBFE, die die Annahmestelle dem Datensatz angefügt hat.
        /// </summary>
        public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
        {
            get
            {
                if (datenbausteineDbfe_ == null)
                {
                    var result = new List<DatenbausteinDbfe>();
                    if (Satz.Length > baseLength)
                    {
                        for (var pos = Satz.IndexOf(DatenbausteinDbfe.VorgebeneKennung, baseLength, StringComparison.Ordinal);
                             pos >= baseLength;
                             pos = Satz.IndexOf(DatenbausteinDbfe.VorgebeneKennung, pos + DatenbausteinDbfe.VorgebeneKennung.Length, StringComparison.Ordinal))
                        {
                            result.Add(new DatenbausteinDbfe(this, pos));
                        }
                    }

                    datenbausteineDbfe_ = result;
                }

                return datenbausteineDbfe_;
            }
        }

        public IEnumerable<DatenbausteinDbfe> Fehler => DatenbausteineDbfe;

        public IEnumerable<IDatenbaustein> Datenbausteine => DatenbausteineDbfe.Cast<IDatenbaustein>();

        #endregion
    }
}
