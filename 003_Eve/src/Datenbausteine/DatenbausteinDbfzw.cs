/*
 * Reads one 18-character fault-period entry from the owner's record: begin at 1-8, kind at 9-10
 * and end at 11-18, all relative to Offset. DatenbausteinDbfz works out the offsets of these
 * entries from its count field and creates the instances. The static GetFehlerInfo maps error IDs
 * for these three fields to their description and field long name, without a field value;
 * DatenbausteinDbfz.GetFehlerInfo calls it for IDs it does not know itself.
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
    public class DatenbausteinDbfzw : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Objekt mit festgelegten Eigenschaften anhand Feldspezifikation.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Fehler-Spezifikationsliste
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Datenbaustein, der auf bestimmte Feldpositionen zugreift.
        /// </summary>
        public DatenbausteinDbfzw(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // Owner must be checked before Satz is read on the next check, since Satz dereferences
            // Owner.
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
        /// Länge des Bausteins.
        /// </summary>
        public static int GetLength()
        {
            // 18 equals FEHLEND's end position, and DatenbausteinDbfz uses it as the stride
            // between entries, so a change to the field layout must also change this value.
            return 18;
        }

        /// <summary>
        /// Datentabelle der Felder eines Datenbausteins.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // The three fields follow each other without gaps and fill exactly the 18 characters
            // returned by GetLength.
            var fieldspecTable =
                new Dictionary<string, FeldSpec>
                    {
                        { "FEHLBEG",           new FeldSpec(1, 8, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEHLBEG", "BEGINN-FEHLZEIT") },
                        { "FEHLART",           new FeldSpec(9, 10, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEHLART", "ART-DER-FEHLZEIT") },
                        { "FEHLEND",           new FeldSpec(11, 18, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEHLEND", "ENDE-FEHLZEIT") },
                    };
            return fieldspecTable;
        }

        /// <summary>
        /// Stelle die Fehlerspezifikation bereit.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Each ID is tied to one of the three fields; the descriptions are text only, and no
            // check in this class carries them out.
            var fehlerspezTable = new Dictionary<string, FehlerSpezifikation>
                                        {
                                            { "DBFZ040", new FehlerSpezifikation("DBFZ040", "FEHLBEG", "Zulässig sind logisch richtige Datumsangaben.") },
                                            { "DBFZ042", new FehlerSpezifikation("DBFZ042", "FEHLBEG", "Wenn im Feld Anzahl-FZ der Wert größer 1 ist, dann darf keiner der angegebenen Zeiträume (FEHLBEG bis FEHLEND) sich mit einem Zeitraum der anderen Fehlzeiten überschneiden.") },
                                            { "DBFZ070", new FehlerSpezifikation("DBFZ070", "FEHLART", "Zulässig sind nur die Ziffern „01“ bis „04“, „06“ bis „11“ und „13“ und „17“.") },
                                            { "DBFZ080", new FehlerSpezifikation("DBFZ080", "FEHLEND", "Zulässig sind nur numerische Zeichen.") },
                                            { "DBFZ090", new FehlerSpezifikation("DBFZ090", "FEHLEND", "Wenn ungleich Grundstellung, muss eine logisch richtige Datumsangabe enthalten sein.") },
                                            { "DBFZ100", new FehlerSpezifikation("DBFZ100", "FEHLEND", "Das Ende der Fehlzeit darf nicht vor dem 01.01.2010 liegen.") },
                                            { "DBFZ110", new FehlerSpezifikation("DBFZ110", "FEHLEND", "Der Inhalt dieses Feldes muss größer oder gleich dem Inhalt BEGINN FEHLZEIT (FEHLBEG) sein.") },
                                            { "DBFZ120", new FehlerSpezifikation("DBFZ120", "FEHLEND", "Das Ende der Fehlzeit darf über das Ende des Meldezeitraumes nicht hinausgehen.") },
                                        };
            return fehlerspezTable;
        }

        /// <summary>
        /// Fehlerinformation bereitstellen.
        /// </summary>
        public static FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                // The indexer throws KeyNotFoundException for an unknown ID; the empty catch turns
                // that into the null return at the end.
                var fehlSpec = fehlerSpez[fehlerId];
                if (fehlSpec != null)
                {
                    var fieldInfo = fieldSpec[fehlSpec.FeldKuerzel];
                    var fieldName = fieldInfo.Langbezeichnung;
                    // The method is static and has no record to read, so the value argument is
                    // null; the block label passed is "DBFZ", the same one the header class uses.
                    return new FehlerInfo("DBFZ",
                                          fieldName,
                                          fehlSpec.Beschreibung,
                                          fehlerId,
                                          null);
                }
            }
            catch (Exception) {}
            return null;
        }

        /// <summary>
        /// Methode zur Feldzugriff.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Worked example for the first entry after a header at Offset 0, where the entry's
            // Offset is 6: FEHLBEG gives start 7 and ende 14, so Substring(6, 8); FEHLART maps to
            // 15..16 and FEHLEND to 17..24.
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
            // An entry extending past the record end makes every field behind that point throw, so
            // a wrong ANFZ count in the header shows up here.
            if (ende > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Trim means an all-blank field, such as an unset end date, comes back as an empty
            // string.
            return Satz.Substring(start - 1, ende - start + 1).Trim(); 
            //Substring wertet Startposition Null aus
        }

        /// <summary>
        /// Methode zum Feldzugriff anhand Kurzbezeichnung.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var fieldSpecs = fieldSpec[kurzBezeichnung];
            return getField(fieldSpecs.StartPos, fieldSpecs.EndPos);
        }

        #region Felder

        // Beginn
        /// <summary>
        /// (DBFZW) Beginn
        /// </summary>
        public string Beginn
        {
            get
            {
                try
                {
                    // Returns the eight characters of FEHLBEG as text, with no date parsing or
                    // validation.
                    return GetFieldByKurzBezeichnung("FEHLBEG");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Beginn'";
                    log.Error(string.Format("[DatenbausteinDbfzw.Beginn] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        // Art
        /// <summary>
        /// (DBFZW) Art
        /// </summary>
        public string Art
        {
            get
            {
                try
                {
                    // FEHLART is returned as two-character text, so a code such as "01" keeps its
                    // leading zero.
                    return GetFieldByKurzBezeichnung("FEHLART");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Art'";
                    log.Error(string.Format("[DatenbausteinDbfzw.Art] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }


        // Ende
        /// <summary>
        /// (DBFZW) Ende
        /// </summary>
        public string Ende
        {
            get
            {
                try
                {
                    // FEHLEND is the last field of the entry; reading it requires the record to
                    // reach Offset + 18.
                    return GetFieldByKurzBezeichnung("FEHLEND");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Ende'";
                    log.Error(string.Format("[DatenbausteinDbfzw.Ende] {0}", errorMessage), e);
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
