/*
 * Reads a header block (KE at 1-4, a two-digit count ANFZ at 5-6) and gives access to the fixed
 * 18-character DatenbausteinDbfzw entries that follow it in the same record. DbfzwPositions works
 * out the entry offsets once per instance from ANFZ. DatenbausteinDbfzw(i) uses those offsets to
 * create entry objects on the same owner. GetFehlerInfo looks up an error ID first in this class's
 * table, reading the named field from the record, and otherwise passes it to DatenbausteinDbfzw's
 * static table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Datenbaustein zum Zugriff auf Fehlzeitendaten
    /// </summary>
    public class DatenbausteinDbfz : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

       /// <summary>
        /// Objekt mit festgelegten Eigenschaften anhand Feldspezifikation.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
       /// <summary>
       /// Fehler-Spezifikationslist
       /// </summary>
       private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Cache of entry offsets; it stays null until DbfzwPositions is first read and is then
        /// reused for the life of the instance.
        /// </summary>
        int[] dbfzwPositions_ = null;

       /// <summary>
        /// Datenbaustein, der auf bestimmte Feldpositionen zugreift.
        /// </summary>
        public DatenbausteinDbfz(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null) 
                throw new ArgumentNullException("owner");

            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        /// <summary>
        /// Datensatz vom owner ("besitzer" des Bausteins)
        /// </summary>
        private string Satz { get { return Owner.Satz; } }
        /// <summary>
        /// Startposition im Datensatz
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Länge des Basis-Bausteins
        /// </summary>
        public static int GetBaseLength()
        {
            // 6 equals the end position of ANFZ, so the first entry starts right after the header.
            return 6;
        }

        /// <summary>
        /// Datentabelle der Felder eines Datenbausteins.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            var fieldspecTable =
                new Dictionary<string, FeldSpec>
                    {
                        { "KE",         new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                        { "ANFZ",       new FeldSpec(5, 6, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ANFZ", "ANZAHL-FZ") },
                    };
            return fieldspecTable;
        }

        /// <summary>
        /// Stelle die Fehlerspezifikation bereit.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Every entry in this table refers to field KE, so GetFehlerInfo reports the KENNUNG
            // field name and the block's identifier value for each of these IDs.
            var fehlerspezTable = new Dictionary<string, FehlerSpezifikation>
                                    {
                                        { "DBFZ001", new FehlerSpezifikation("DBFZ001", "KE", "Zulässig ist „DBFZ“.") },
                                        { "DBFZ910", new FehlerSpezifikation("DBFZ910", "KE", "Zulässig ist nur die Datenlänge 6 + (ANFZ * 18).") },
                                        { "DBFZ010", new FehlerSpezifikation("DBFZ010", "KE", "Feld ANFZ") },
                                        { "DBFZ015", new FehlerSpezifikation("DBFZ015", "KE", "Es muss mindestens eine Fehlzeit vorhanden sein (ANFZ >= 1).") },
                                        { "DBFZ020", new FehlerSpezifikation("DBFZ020", "KE", "Zulässig sind nur die Ziffernfolgen „01“ bis „31“.") },
                                        { "DBFZ021", new FehlerSpezifikation("DBFZ021", "KE", "Der Wert darf nicht größer sein, als die Anzahl der Tage des Meldemonats. (ANFZ <= MONATEND +1 – tt des MONATBEG).") },
                                    };
            return fehlerspezTable;
        }

        /// <summary>
        /// Beschaffe die Fehler-Spezifikation zur angegebenen Fehler-ID.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation fehlSpec;
                // TryGetValue leaves fehlSpec null for an unknown ID, which skips the block below
                // and leads to the fallback.
                fehlerSpez.TryGetValue(fehlerId, out fehlSpec);

                if (fehlSpec != null)
                {
                    var fieldInfo = fieldSpec[fehlSpec.FeldKuerzel];
                    var fieldName = fieldInfo.Langbezeichnung;
                    // Reading the field can throw an EveException, for example on a record that is
                    // too short; the empty catch then sends the ID to the fallback instead of
                    // failing.
                    var fieldValue = GetFieldByKurzBezeichnung(fehlSpec.FeldKuerzel);
                    return new FehlerInfo("DBFZ",
                                          fieldName,
                                          fehlSpec.Beschreibung,
                                          fehlerId,
                                          fieldValue);
                }
            }
            catch (Exception) {}

            // The namespace-qualified name reaches the type, because inside this class the bare
            // name DatenbausteinDbfzw would resolve to the method below. The fallback returns a
            // FehlerInfo without a field value, or null if neither table knows the ID.
            return Eve.MeldeDaten.Archivdruck.DatenbausteinDbfzw.GetFehlerInfo(fehlerId);
        }

        /// <summary>
        /// Methode zum Feldzugriff.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            var start = (startPos + Offset);
            var ende = (endPos + Offset);
            if (start < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (start > ende)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // Overruns throw here, so any entry field beyond the record end fails when it is read.
            if (ende > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            return Satz.Substring(start - 1, ende - start + 1).Trim(); 
            //Substring wertet Startposition Null aus
        }

        /// <summary>
        /// Methode zur Feldzugriff anhand Kurzbezeichnung.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var fieldSpecs = fieldSpec[kurzBezeichnung];
            return getField(fieldSpecs.StartPos, fieldSpecs.EndPos);
        }

        /// <summary>
        /// Positionen der DBFZW-Datensätze.
        /// </summary>
        private int[] DbfzwPositions
        {
            get
            {
                // The count is read from ANFZ on first access; if ANFZ cannot be parsed, an
                // EveException is thrown before the array is created, the cache stays null and the
                // next access tries again.
                if (dbfzwPositions_ == null)
                {
                    var anzahl = AnzahlAngehaengterDatenbausteine;
                    dbfzwPositions_ = new int[anzahl];
                    var laenge = Eve.MeldeDaten.Archivdruck.DatenbausteinDbfzw.GetLength();
                    // Worked example: Offset 0 and ANFZ "03" give startpos 6 and offsets 6, 24 and
                    // 42. Entry 0's FEHLBEG then covers record positions 7 to 14.
                    var startpos = Offset + GetBaseLength();
                    for (int i = 0; i < anzahl; i++)
                    {
                        this.dbfzwPositions_[i] = startpos + i * laenge;
                    }
                }
                return dbfzwPositions_;
            }
        }

        /// <summary>
        /// Anzahl der DBFZW-Datensätze.
        /// </summary>
        public int AnzahlDatenbausteineDbfzw
        {
            get { return DbfzwPositions.Length; }
        }

        /// <summary>
        /// Beschaffe den i-ten DBFZW-Datensatz.
        /// </summary>
        public DatenbausteinDbfzw DatenbausteinDbfzw(int i)
        {
            // An out-of-range index returns null rather than throwing, but reading the count can
            // still throw an EveException when ANFZ is unreadable.
            if (i < 0 || i >= AnzahlDatenbausteineDbfzw) 
                return null;

            var offset = DbfzwPositions[i];
            // Each call creates a new object on this block's owner; the entry's constructor only
            // checks that the record is not blank, so a record too short for the entry fails only
            // when one of its fields is read.
            return new DatenbausteinDbfzw(Owner, offset);
        }

        #region Felder

        /// <summary>
        /// (DBFZ) Kennung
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
                    const string errorMessage = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error(string.Format("[DatenbausteinDbfz.Kennung] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        // AnzahlAngehaengterDatenbausteine
        /// <summary>
        /// Anzahl der angehängten DBFZW-Datenbausteine
        /// </summary>
        public int AnzahlAngehaengterDatenbausteine
        {
            get
            {
                try
                {
                    // Parses the trimmed two-character ANFZ, so "02" gives 2; a blank field
                    // becomes an empty string, and the resulting FormatException is wrapped into
                    // an EveException below.
                    return int.Parse(GetFieldByKurzBezeichnung("ANFZ"));
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'AnzahlAngehaengterDatenbausteine'";
                    log.Error(string.Format("[DatenbausteinDbfz.AnzahlAngehaengterDatenbaustein] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        #endregion
        /// <summary>
        /// Datensatz, dem der Baustein gehört.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
