/*
 * Reads a variable-length segment of the owning record's text: a 6-character head made of KE and a
 * two-digit count ANSB, followed by that many DatenbausteinDbsbw segments. Fields are read the
 * same way as in the other segment classes, through a static position table, Offset and
 * Owner.Satz, with failures logged and rethrown as EveException. The class also turns an error
 * identifier into a FehlerInfo. Identifiers from its own table are resolved against its own
 * fields, and all other identifiers go to the static lookup of DatenbausteinDbsbw.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbsb : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName,
            MethodBase.GetCurrentMethod().DeclaringType);

        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Maps each error identifier to the short name of the field it concerns and a description
        /// text. Every FeldKuerzel here must also be a key of fieldSpec, or GetFehlerInfo cannot
        /// resolve it and falls through to DatenbausteinDbsbw.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();
        /// <summary>
        /// Absolute offsets of the appended segments, computed on first use; null until then.
        /// </summary>
        private int[] dbsbwPositions_ = null;

        public DatenbausteinDbsb(IDatensatz owner, int offset)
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
        }

        private string Satz
        {
            get { return Owner.Satz; }
        }

        public int Offset { get; private set; }

        /// <summary>
        /// KE (positions 1–4) plus ANSB (5–6); the appended segments begin directly after these 6
        /// characters.
        /// </summary>
        public static int GetBaseLength()
        {
            return 6;
        }

        /// <summary>
        /// Erstellt eine <see cref="Dictionary{TKey,TValue}"/> mit den Spezifikationen
        /// für die Felder des <see cref="DatenbausteinDbsb"/>. Key ist dabei die Kurzbezeichnung.
        /// </summary>
        /// <returns>Die Feld-Spezifikationen.</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "ANSB", new FeldSpec(5, 6, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ANSB", "ANZAHL-STEUERFREIE-BEZUEGE") },
            };
        }

        /// <summary>
        /// Erstellt eine <see cref="Dictionary{TKey,TValue}"/> mit <see cref="FehlerSpezifikation"/>-en
        /// für den <see cref="DatenbausteinDbsb"/>. Key ist dabei der Bezeichner des Fehlers.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            return new Dictionary<string, FehlerSpezifikation>
            {
                { "DBSB001", new FehlerSpezifikation("DBSB001", "KE", "Zulässig ist „DBSB“.") },
                { "DBSB910", new FehlerSpezifikation("DBSB910", "KE", "Zulässig ist nur die Datenlänge 6 + ANSB * 43.") },
                { "DBSB010", new FehlerSpezifikation("DBSB010", "ANSB", "Zulässig sind nur numerische Zeichen.") },
                { "DBSB020", new FehlerSpezifikation("DBSB020", "ANSB", "Es muss mindestens ein steuerfreier Bezug vorhanden sein (ANSB >= 1).") },
            };
        }

        /// <summary>
        /// Erstellt eine <see cref="FehlerInfo"/> mit Informationen bezogen auf diesen
        /// Datenbaustein und den angegebenen Fehlerbezeichner.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            // For an identifier in fehlerSpez, this returns the field's long name and its current
            // trimmed value from the record. Example: "DBSB020" refers to ANSB, so the result
            // carries "ANZAHL-STEUERFREIE-BEZUEGE" and the text at positions 5–6.
            try
            {
                FehlerSpezifikation spez;
                fehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    // Es ist ein Fehler für den DatenbausteinDbsb.
                    string feldLangBez = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    string feldSatzWert = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    return new FehlerInfo("DBSB", feldLangBez, spez.Beschreibung, fehlerId, feldSatzWert);
                }
            }
            catch
            {
                // Every exception is swallowed here, so a DBSB identifier whose field cannot be
                // read ends up in the DatenbausteinDbsbw lookup just like an unknown identifier.
                ;
            }

            // Es scheint kein Fehler für den DatenbausteinDbsb zu sein,
            // wird also statisch für den DatenbausteinDbsbw abgefragt.
            return Eve.MeldeDaten.Archivdruck.DatenbausteinDbsbw.GetFehlerInfo(fehlerId);
        }

        /// <summary>
        /// Liest den angegebenen Bereich des Satzes aus.
        /// <param name="startPos">Anfang des einzulesenden Bereichs (Feld).</param>
        /// <param name="endPos">Ende des einzulesenden Bereichs (Feld).</param>
        /// </summary>
        /// <exception cref="EveException">
        /// Wenn eine der folgenden Bedingungen zutrifft:
        /// 1. startPos kleiner Null
        /// 2. startPos größer als endPos
        /// 3. endPos Größer Satzlänge
        /// </exception>
        /// <returns>Den Wert des angegebenen Bereichs.</returns>
        private string getField(int startPos, int endPos)
        {
            // Der Satz/String ist abhängig von einem Offset.
            int start = startPos + Offset;
            int end = endPos + Offset;
            if (start < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            if (start > end)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }

            if (end > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            // Positions are 1-based and inclusive: with Offset 0, ANSB (5, 6) becomes Substring(4,
            // 2), and Trim removes surrounding blanks.
            return Satz.Substring(start - 1, (end - start) + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        /// The first appended segment starts at Offset + 6, and each further one starts
        /// DatenbausteinDbsbw.GetLength() characters later. The count comes from ANSB, so a
        /// non-numeric ANSB throws here and the cache stays null.
        /// </summary>
        private int[] DbsbwPositions
        {
            get
            {
                if (dbsbwPositions_ == null)
                {
                    int count = AnzahlAngehaengterDatenbausteine;
                    dbsbwPositions_ = new int[count];
                    int length = Eve.MeldeDaten.Archivdruck.DatenbausteinDbsbw.GetLength();
                    int currPos = Offset + GetBaseLength();
                    for (int i = 0; i < count; i++)
                    {
                        dbsbwPositions_[i] = currPos;
                        currPos += length;
                    }
                }

                return dbsbwPositions_;
            }
        }

        public int AnzahlDatenbausteineDbsbw
        {
            get { return DbsbwPositions.Length; }
        }

        /// <summary>
        /// Each call creates a new wrapper over the same owner; an index outside 0 to count - 1
        /// yields null instead of throwing.
        /// </summary>
        public DatenbausteinDbsbw DatenbausteinDbsbw(int i)
        {
            if (i >= 0 && i < AnzahlDatenbausteineDbsbw)
            {
                return new DatenbausteinDbsbw(Owner, DbsbwPositions[i]);
            }

            return null;
        }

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
                    string message = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error($"[DatenbausteinDbsb.Kennung] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Anzahl steuerfreier Bezüge. Kennzahl von 00 bis 10.
        /// </summary>
        public int AnzahlAngehaengterDatenbausteine
        {
            get
            {
                try
                {
                    // The two ANSB characters are trimmed and parsed, so "02" gives 2. A blank
                    // field leaves "", and the resulting parse failure reaches the caller as an
                    // EveException.
                    return Int32.Parse(GetFieldByKurzBezeichnung("ANSB"));
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'AnzahlAngehaengterDatenbausteine'";
                    log.Error($"[DatenbausteinDbsb.AnzahlAngehaengterDatenbausteine] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Holds the record text for all field reads; set once in the constructor and passed to
        /// every DatenbausteinDbsbw created by this class.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
