/*
 * Reads a fixed-width block of 117 characters out of an owning record's text, starting at a
 * caller-given offset, and returns each field as a trimmed string. Two static tables drive it. One
 * maps each field key to its 1-based inclusive start and end position and its long name. The other
 * maps each error id to a field key and a German message. Every public getter and GetFehlerInfo
 * read through GetFieldByKurzBezeichnung and then getField, which shifts the table positions by
 * Offset and cuts the text from Owner.Satz. Getters log failures and rethrow them as EveException,
 * while GetFehlerInfo swallows any failure and returns null.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// An instance keeps no text of its own. It holds only the owner and an offset and reads
    /// Owner.Satz again on every field access, so each read sees the owner's current text.
    /// </summary>
    public class DatenbausteinDbgb : IDatenbaustein
    {
        /// <summary>
        /// One log4net logger for the class, created at type initialization in the repository named
        /// by EveMain.LogRepositoryName and named after this class through reflection on the
        /// running method.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Positions are 1-based and inclusive, and the fields tile the block without gaps: KE 1–4,
        /// GBNA 5–34, GBVOSA 35–54, GBNAZU 55–74, GBDT 75–82, GE 83, GBOT 84–117. Each key repeats
        /// the short name passed to FeldSpec. The getters and the error table look fields up by
        /// that key, so renaming a key means changing them as well. Moving the last field's end
        /// also changes the block length.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
                       {
                           { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                           { "GBNA", new FeldSpec(5, 34, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "GBNA", "GB-NAME") },
                           { "GBVOSA", new FeldSpec(35, 54, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "GBVOSA", "GB-VORSATZ-WORT") },
                           { "GBNAZU", new FeldSpec(55, 74, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "GBNAZU", "GB-NAMENS-ZUSATZ") },
                           { "GBDT", new FeldSpec(75, 82, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GBDT", "GEBURTS-DATUM") },
                           { "GE", new FeldSpec(83, 83, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "GE", "GESCHLECHT") },
                           { "GBOT", new FeldSpec(84, 117, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "GBOT", "GB-ORT") }
                       };
        }

        /// <summary>
        /// Recomputed on every call as the largest EndPos in the table. GBOT ends at 117, so the
        /// result is 117, the same length named in error DBGB910.
        /// </summary>
        private static int DatenbausteinLaenge => fieldSpec.Select(x => x.Value.EndPos).Max();

        /// <summary>
        /// Describes the block for the code that assembles records. The caller's predicate decides
        /// whether the block is present. The length function ignores the record it is given and
        /// always returns 117.
        /// </summary>
        public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
        {
            return new DatenbausteinInfo<T>(istVorhanden, rec => DatenbausteinLaenge)
            {
                Kennzeichen = "DBGB",
                Datentyp = typeof (DatenbausteinDbgb)
            };
        }

        /// <summary>
        /// Offset is added to every 1-based table position. With offset 0, KE is the first four
        /// characters of Satz; with offset 10, KE is characters 11–14.
        /// </summary>
        public DatenbausteinDbgb(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // Owner is tested before Satz because Satz dereferences Owner. In the reverse order a
            // null owner would fail with NullReferenceException instead of ArgumentNullException.
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            // A null, empty or whitespace-only record is rejected here. A record that is merely
            // too short for the block still passes, and it fails later when a field past its end
            // is read.
            if (string.IsNullOrWhiteSpace(Satz)) throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        private string Satz => Owner.Satz;

        /// <summary>
        /// Only the constructor sets this, and it does not check the value; getField checks the
        /// shifted positions on each read.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Built once at type initialization and shared by DatenbausteinLaenge, GetFehlerInfo and
        /// every getter. It is declared below DatenbausteinLaenge, but that property runs only when
        /// called, so the declaration order does no harm.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        #region Fehlerbeschreibungen

        /// <summary>
        /// The error table, built once at type initialization in the same way as fieldSpec.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Each key repeats the id given as the first FehlerSpezifikation argument. The second
        /// argument must be a key of fieldSpec, because GetFehlerInfo looks it up there. A
        /// duplicate key would make the collection initializer throw ArgumentException during type
        /// initialization, and the whole class would then be unusable.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // ReSharper disable StringLiteralTypo
            return new Dictionary<string, FehlerSpezifikation>
            {

                { "DBGB001", new FehlerSpezifikation("DBGB001", "KE", "Zulässig ist „DBGB“.")},
                { "DBGB910", new FehlerSpezifikation("DBGB910", "KE", "Zulässig ist nur die Datenlänge 117.") },
                { "DBGB007", new FehlerSpezifikation("DBGB007", "GBNA", "Der Geburtsname muss bei DSVV aus mindestens zwei Buchstaben bestehen.") },
                { "DBGB010", new FehlerSpezifikation("DBGB010", "GBNA", "Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.") },
                { "DBGB011", new FehlerSpezifikation("DBGB011", "GBNA", "Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Geburtsnamens sind unzulässig.") },
                { "DBGB012", new FehlerSpezifikation("DBGB012", "GBNA", "Vor und nach Bindestrichen sind keine Leerzeichen erlaubt.") },
                { "DBGB014", new FehlerSpezifikation("DBGB014", "GBNA", "Zulässig sind Buchstaben, Leerzeichen, Bindestriche, Apostrophe, Ziffern oder ein Punkt.") },
                { "DBGB015", new FehlerSpezifikation("DBGB015", "GBNA", "Der Geburtsname enthält mehr als 2 Ziffern oder 2 Ziffern, die nicht unmittelbar hintereinander stehen.") },
                { "DBGB016", new FehlerSpezifikation("DBGB016", "GBNA", "Ein Punkt ist [1.] - nur nach einer Ziffer am Ende des Familiennamens oder [2.] - in der Zeichenfolge “St.“ zugelassen.") },
                { "DBGB018", new FehlerSpezifikation("DBGB018", "GBNA", "Im Geburtsnamen muss vor einer Ziffer oder Ziffernfolge ein Leerzeichen stehen.") },
                { "DBGB020", new FehlerSpezifikation("DBGB020", "GBNA", "Auf der ersten Stelle des Geburtsnamens ist nur ein Buchstabe ungleich „ß“ zugelassen.") },
                { "DBGB022", new FehlerSpezifikation("DBGB022", "GBNA", "Auf der letzten Stelle des Geburtsnamens ist nur ein Buchstabe, eine Ziffer oder ein Punkt zugelassen.") },
                { "DBGB050", new FehlerSpezifikation("DBGB050", "GBVOSA", "Zulässig sind nur die Vorsatzworte der Anlage „Tabelle der gültigen Vorsatzworte“ (Anlage 6 des gemeinsamen Rundschreibens DEÜV).") },
                { "DBGB070", new FehlerSpezifikation("DBGB070", "GBNAZU", "Zulässig sind nur die Namenszusätze der Anlage „Tabelle der gültigen Namenszusätze“ (Anlage 7 des gemeinsamen Rundschreibens DEÜV).") },
                { "DBGB100", new FehlerSpezifikation("DBGB100", "GBDT", "Zulässig sind nur numerische Zeichen.") },
                { "DBGB102", new FehlerSpezifikation("DBGB102", "GBDT", "Die folgende Prüfung wird nur bei Übermittlung des DSVV (VFMM = AGENR) durchgeführt: Im Geburtstag oder im Geburtstag und im Geburtsmonat ist bei Ausländern (Feld SASC im DSVV ungleich „000“) „00“ bzw. „0000“ zulässig, wenn der Geburtstag und der Geburtsmonat nicht zu ermitteln sind.") },
                { "DBGB104", new FehlerSpezifikation("DBGB104", "GBDT", "Wenn der Geburtstag oder der Geburtstag und der Geburtsmonat ungleich  „00“ bzw. „0000“, dann erfolgt die Prüfung auf logische Richtigkeit.") },
                { "DBGB106", new FehlerSpezifikation("DBGB106", "GBDT", "Das Geburtsdatum darf nicht mehr als 150 Jahre vor dem Verarbeitungsdatum liegen.") },
                { "DBGB107", new FehlerSpezifikation("DBGB107", "GBDT", "Das Geburtsdatum darf nicht nach dem Verarbeitungsdatum liegen.") },
                { "DBGB120", new FehlerSpezifikation("DBGB120", "GE", "Zulässig ist nur „M“ oder „W“.") },
                { "DBGB125", new FehlerSpezifikation("DBGB125", "GBOT", "Grundstellung ist nicht erlaubt bei DSVV.") },
                { "DBGB130", new FehlerSpezifikation("DBGB130", "GBOT", "Die folgenden Prüfungen erfolgen nur, wenn das Feld nicht auf Grundstellung steht: Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen. ") },
                { "DBGB131", new FehlerSpezifikation("DBGB131", "GBOT", "Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Geburtsortes sind unzulässig.") },
                { "DBGB134", new FehlerSpezifikation("DBGB134", "GBOT", "Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Kommata, Bindestriche, Schrägstriche, Apostrophe oder Klammern.") },
                { "DBGB136", new FehlerSpezifikation("DBGB136", "GBOT", "Auf der ersten Stelle des Geburtsortes ist nur ein Buchstabe zugelassen.") },
                { "DBGB138", new FehlerSpezifikation("DBGB138", "GBOT", "Der Geburtsort muss aus mindestens zwei Buchstaben bestehen.") },
                { "DBGB140", new FehlerSpezifikation("DBGB140", "GBOT", "Die Angabe fiktiver Werte im Feld Geburtsort ist unzulässig. Ist der Geburtsort nicht bekannt, ist „unbekannt“ einzutragen.") },
                { "DBGB142", new FehlerSpezifikation("DBGB142", "GBOT", "Auf der letzten Stelle des Geburtsortes ist nur ein Buchstabe, ein Punkt, eine schließende Klammer oder eine Ziffer zugelassen.") },
            };
            // ReSharper restore StringLiteralTypo
        }

        #endregion

        #region Felddefinitionen

        /// <summary>
        /// Builds a FehlerInfo from an error id. It holds the block name "DBGB", the field's long
        /// name, the message, the id, and the field's current trimmed text from the record.
        /// Example: "DBGB120" maps to GE, which gives the long name "GESCHLECHT" and the single
        /// character at position 83 + Offset.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation spez;
                // An unknown id leaves spez null and falls through to the null result. A null id
                // makes TryGetValue throw ArgumentNullException, which the catch turns into null.
                fehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    var langbez = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    // The value comes from the record text, not from a name. If the record is too
                    // short for this field, getField throws here and the whole lookup ends as
                    // null.
                    var kurzbez = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    return new FehlerInfo("DBGB", langbez, spez.Beschreibung, fehlerId, kurzbez);
                }
            }
            catch
            {
                // Abfangen von Fehlern bei der Zuordnung, die ist nämlich Schrott und deswegen reicht es aus einfach nil zu liefern und nichts zu tun ...
            }
            // Reached for unknown ids and for every swallowed exception, so callers must be ready
            // for null.
            return null;
        }

        /// <summary>
        /// Cuts one field out of Satz. The table positions are shifted by Offset and then made
        /// 0-based for Substring. Example: GBNA 5–34 with Offset 10 gives start 15 and ende 44, so
        /// Substring(14, 30) takes 30 characters. Blanks are trimmed, so an all-blank field comes
        /// back as an empty string.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            var start = startPos + Offset;
            var ende = endPos + Offset;
            // Together these checks reject, each with an EveException, a start before the text, a
            // reversed range, and a field that ends after the last character of Satz.
            if (start < 0) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            if (start > ende) throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            // ende may equal Satz.Length, because an inclusive 1-based end at that value is
            // exactly the last character.
            if (ende > Satz.Length) throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // start - 1 turns the position into a 0-based index, and ende - start + 1 is the
            // inclusive length, for example 1 for the single-position GE field.
            return Satz.Substring(start - 1, ende - start + 1).Trim();
        }

        /// <summary>
        /// An unknown key throws KeyNotFoundException from the dictionary before any text is read.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var feldSpez = fieldSpec[kurzBezeichnung];
            return getField(feldSpez.StartPos, feldSpez.EndPos);
        }

        #endregion

        #region Felddeskriptoren (this indexer like VB)

        /// <summary>
        /// Every getter follows this pattern. It reads its field by key; on any exception it logs
        /// at error level and rethrows an EveException with the original as the inner exception, so
        /// callers see a single exception type.
        /// </summary>
        public string Kennung
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("KE"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Kennung'";
                    Log.Error($"[DatenbausteinDbgb.Kennung] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        /// <summary>
        /// Positions 5–34 plus Offset, trimmed. No character rules from the error table are applied
        /// here.
        /// </summary>
        public string Geburtsname
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("GBNA"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Geburtsname'";
                    Log.Error($"[DatenbausteinDbgb.Geburtsname] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        public string VorsatzwortGeburtsname
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("GBVOSA"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'VorsatzwortGeburtsname'";
                    Log.Error($"[DatenbausteinDbgb.VorsatzwortGeburtsname] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        public string NamenszusatzGeburtsname
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("GBNAZU"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'NamenszusatzGeburtsname'";
                    Log.Error($"[DatenbausteinDbgb.NamenszusatzGeburtsname] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        /// <summary>
        /// Returned as the raw trimmed text of eight positions. The numeric type in the table is
        /// not enforced and nothing is parsed into a date.
        /// </summary>
        public string Geburtsdatum
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("GBDT"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Geburtsdatum'";
                    Log.Error($"[DatenbausteinDbgb.Geburtsdatum] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        /// <summary>
        /// Single position 83; a blank there yields an empty string.
        /// </summary>
        public string Geschlecht
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("GE"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Geschlecht'";
                    Log.Error($"[DatenbausteinDbgb.Geschlecht] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        /// <summary>
        /// GBOT ends at 117, the block's last position, so this is the one getter that needs Satz
        /// to be at least Offset + 117 characters long.
        /// </summary>
        public string Geburtsort
        {
            get
            {
                try { return GetFieldByKurzBezeichnung("GBOT"); }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Geburtsort'";
                    Log.Error($"[DatenbausteinDbgb.Geburtsort] {errorMessage}", e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        #endregion

        /// <summary>
        /// Only the constructor sets this, and it does so before the null check. Satz and every
        /// field read go through it.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
