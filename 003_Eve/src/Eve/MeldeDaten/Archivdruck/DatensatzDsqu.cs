using System.Collections.Generic;
using log4net;
using System.Linq;
using System.Collections;
using System.Reflection;
using System;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatensatzDsqu : IDatensatz
    {
        private static readonly ILog log =
            LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        public DatensatzDsqu(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
        {
            Owner = owner;

            if (string.IsNullOrWhiteSpace(satz))
            {
                var msg = "übergebener Datensatz null oder ohne Inhalt";

                log.Error("[DatensatzDsqu] " + msg);
                throw new ArgumentException(msg, nameof(satz));
            }

            if (Array.Find(BekannteVerfahren, x => x == ursprung) == 0)
            {
                var msg = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";

                log.Error("[DatensatzDsqu] " + msg);
                throw new ArgumentException(msg, nameof(ursprung));
            }

            Satz = satz;
            Ursprung = ursprung;
        }

        public string Satz { get; private set; }

        public VerfahrensKuerzel Ursprung { get; private set; }

        private static VerfahrensKuerzel[] BekannteVerfahren = new VerfahrensKuerzel[] { VerfahrensKuerzel.DUA };

        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Ermittelt die Struktur des DSQU-Datensatzes.
        /// </summary>
        static private Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                {"KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                {"RESERVE", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE")},
                {"BBNRAB", new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB", "BBNRABSENDER")},
                {"BBNREP", new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP", "BBNREMPFAENGER")},
                {"VERNR", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR")},
                {"ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ED", "DATUMERSTELLUNG")},
                {"FEKZ", new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEKZ", "FEHLER-KENNZ")},
                {"FEAN", new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEAN", "FEHLERANZAHL")},
                {"VERKP", new FeldSpec(64, 65, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERKP", "VERSIONKERNPRUEFUNG")},
                {"RESERVE2", new FeldSpec(66, 170, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE2", "RESERVE")},
                {"MMQD", new FeldSpec(171, 171, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMQD", "MM-QUITTUNG-DEUEV")},
                {"MMQK", new FeldSpec(172, 172, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMQK",  "MM-QUITTUNG-KVDR")},
                {"MMQV", new FeldSpec(173, 173, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMQV", "MM-QUITTUNG-KVNR")},
                {"RESERVE3", new FeldSpec(174, 190, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE3", "RESERVE2")},
            };
        }

        /// <summary>
        /// Gibt die Länge des DSQU-Datensatzes ohne dessen Bausteine zurück.
        /// </summary>
        /// <returns>Länge des DSQU-Datensatzes ohne dessen Bausteine im Format: int</returns>
        static private int BaseLength
        {
            get { return 190; }
        }

        /// <summary>
        /// Extrahiert ein Feld aus dem Datensatz.
        /// </summary>
        /// <param name="startPos">Feldanfang</param>
        /// <param name="endPos">Feldende</param>
        /// <returns>Feld im Format: string</returns>
        private string getField(int startPos, int endPos)
        {
            if (startPos < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (startPos > endPos)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            if (endPos > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            return Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
        }

        /// <summary>
        /// Extrahiert ein Feld anhand der spezifizierten Kurzbezeichnung.
        /// </summary>
        /// <param name="kurzBezeichnung">Kurzbezeichnung des Feldes</param>
        /// <returns>Feld im Format: string</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var fs = fieldSpec[kurzBezeichnung];
            return getField(fs.StartPos, fs.EndPos);
        }

        /// <summary>
        /// Gibt die abhängig vom tatsächlichen Inhalt des Datensatzes unterschiedlichen Anfangspositionen der DBFE-Datenbausteine im Datensatz zurück.
        /// </summary>
        /// <returns>Anfangspositionen der DBFE-Datenbausteine im Format: int[]</returns>
        private int[] DbfePositions
        {
            get
            {
                if (dbfePositions_ == null)
                {
                    var list = new List<int>();

                    for (int dbfePos = Satz.IndexOf("DBFE", BaseLength); dbfePos >= BaseLength; dbfePos += 10, dbfePos = Satz.IndexOf("DBFE", dbfePos))
                    {
                        list.Add(dbfePos);
                    }

                    dbfePositions_ = list.ToArray();
                }

                return dbfePositions_;
            }
        }

        /// <summary>
        /// Gibt die Anzahl der im Datensatz enthaltenen DBFE-Datenbausteine zurück.
        /// </summary>
        public int AnzahlDatenbausteineDbfe
        {
            get { return DbfePositions.Length; }
        }

        /// <summary>
        /// Gibt eine Auflistung der im Datensatz enthaltenen DBFE-Datenbausteine zurück.
        /// </summary>
        public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
        {
            get
            {
                if (_DatenbausteineDbfe == null)
                {
                    // Liste füllen
                    _DatenbausteineDbfe = Enumerable.Range(0, AnzahlDatenbausteineDbfe).Select(x => new DatenbausteinDbfe(this, DbfePositions[x])).ToList();
                }

                return _DatenbausteineDbfe;
            }
        }

        /// <summary>
        /// Gibt die einzige Instanz des DBQD-Datenbausteins im Datensatz zurück.
        /// </summary>
        public DatenbausteinDbqd DatenbausteinDbqd
        {
            get
            {
                if (IstDatenbausteinDbqdVorhanden && datenbausteinDbqd_ == null)
                {
                    // Instanz anlegen
                    int dbqdPos = Satz.IndexOf("DBQD", BaseLength);
                    if (dbqdPos >= BaseLength)
                    {
                        datenbausteinDbqd_ = new DatenbausteinDbqd(this, dbqdPos);
                    }
                }
                return datenbausteinDbqd_;
            }
        }

        /// <summary>
        /// Gibt die einzige Instanz des DBQK-Datenbausteins im Datensatz zurück.
        /// </summary>
        public DatenbausteinDbqk DatenbausteinDbqk
        {
            get
            {
                if (IstDatenbausteinDbqkVorhanden && datenbausteinDbqk_ == null)
                {
                    // Instanz anlegen
                    int dbqkPos = Satz.IndexOf("DBQK", BaseLength);
                    if (dbqkPos >= BaseLength)
                    {
                        datenbausteinDbqk_ = new DatenbausteinDbqk(this, dbqkPos);
                    }
                }
                return datenbausteinDbqk_;
            }
        }

        /// <summary>
        /// Gibt die einzige Instanz des DBQV-Datenbausteins im Datensatz zurück.
        /// </summary>
        public DatenbausteinDbqv DatenbausteinDbqv
        {
            get
            {
                if (IstDatenbausteinDbqvVorhanden && datenbausteinDbqv_ == null)
                {
                    // Instanz anlegen
                    int dbqvPos = Satz.IndexOf("DBQV", BaseLength);
                    if (dbqvPos >= BaseLength)
                    {
                        datenbausteinDbqv_ = new DatenbausteinDbqv(this, dbqvPos);
                    }
                }
                return datenbausteinDbqv_;
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'Kennung' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatensatzDsqu.Kennung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'Reserve' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string Reserve
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("RESERVE");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve'";
                    log.Error("[DatensatzDsqu.Reserve] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'BetriebsNrAbsender' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string BetriebsNrAbsender
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRAB");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";
                    log.Error("[DatensatzDsqu.BetriebsNrAbsender] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'BetriebsNrEmpfaenger' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string BetriebsNrEmpfaenger
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNREP");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
                    log.Error("[DatensatzDsqu.BetriebsNrEmpfaenger] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'Versionsnummer' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string Versionsnummer
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("VERNR");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Versionsnummer'";
                    log.Error("[DatensatzDsqu.Versionsnummer] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'Version' zurück
        /// </summary>
        public int Version
        {
            get
            {
                return Convert.ToInt32(Versionsnummer, 10);
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'DatumErstellung' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string DatumErstellung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ED");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumErstellung'";
                    log.Error("[DatensatzDsqu.DatumErstellung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'FehlerKennzeichen' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string FehlerKennzeichen
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("FEKZ");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
                    log.Error("[DatensatzDsqu.FehlerKennzeichen] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'FehlerAnzahl' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public int FehlerAnzahl
        {
            get
            {
                try
                {
                    return int.Parse(GetFieldByKurzBezeichnung("FEAN"));
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerAnzahl'";
                    log.Error("[DatensatzDsqu.FehlerAnzahl] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'VersionsnummerKernpruefung' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string VersionsnummerKernpruefung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("VERKP");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'VersionsnummerKernpruefung'";
                    log.Error("[DatensatzDsqu.VersionsnummerKernpruefung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'Reserve2' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string Reserve2
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("RESERVE2");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve2'";
                    log.Error("[DatensatzDsqu.Reserve2] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'IstDatenbausteinDbqdVorhanden' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public bool IstDatenbausteinDbqdVorhanden
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("MMQD").ToUpper() == "J";
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbqdVorhanden'";
                    log.Error("[DatensatzDsqu.IstDatenbausteinDbqdVorhanden] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'IstDatenbausteinDbqkVorhanden' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public bool IstDatenbausteinDbqkVorhanden
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("MMQK").ToUpper() == "J";
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbqkVorhanden'";
                    log.Error("[DatensatzDsqu.IstDatenbausteinDbqkVorhanden] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'IstDatenbausteinDbqvVorhanden' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public bool IstDatenbausteinDbqvVorhanden
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("MMQV").ToUpper() == "J";
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbqvVorhanden'";
                    log.Error("[DatensatzDsqu.IstDatenbausteinDbqvVorhanden] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt den Inhalt des Feldes 'Reserve3' zurück und löst Fehler aus, wenn der zu holende Wert nicht valide ist.
        /// </summary>
        public string Reserve3
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("RESERVE3");
                }
                catch (Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve3'";
                    log.Error("[DatensatzDsqu.Reserve3] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gibt die Instanz der MeldeDatensatzDatei zurück, die Datensätze dieses Typs beinhaltet.
        /// </summary>
        /// <returns>MeldeDatensatzDatei</returns>
        public MeldeDatensatzDatei Owner { get; private set; }

        private int[] dbfePositions_;
        private IEnumerable<DatenbausteinDbfe> _DatenbausteineDbfe;
        private DatenbausteinDbqd datenbausteinDbqd_;
        private DatenbausteinDbqk datenbausteinDbqk_;
        private DatenbausteinDbqv datenbausteinDbqv_;

        public IEnumerable<DatenbausteinDbfe> Fehler
        {
            get
            {
                return DatenbausteineDbfe;
            }
        }

        public IEnumerable<IDatenbaustein> Datenbausteine
        {
            get
            {
                if (IstDatenbausteinDbqdVorhanden)
                    yield return DatenbausteinDbqd;

                if (IstDatenbausteinDbqkVorhanden)
                    yield return DatenbausteinDbqk;

                if (IstDatenbausteinDbqvVorhanden)
                    yield return DatenbausteinDbqv;

                foreach (var fehler in DatenbausteineDbfe)
                {
                    yield return fehler;
                }
            }
        }

        public bool HasErrors
        {
            get { return FehlerKennzeichen == "1"; }
        }
    }
}
