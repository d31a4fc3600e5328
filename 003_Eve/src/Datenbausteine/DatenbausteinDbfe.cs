/*
 * Checks and reads an error-message block that must start with DBFE. The constructor rejects a
 * missing or blank record, a record shorter than 76 characters, and a block whose four identifier
 * characters at Offset are not DBFE. After that, Kennung reads positions 1 to 4 and Fehler reads 5
 * to 76, both relative to Offset. Unlike the other blocks, getField here shortens an overlong
 * field to the record end and logs a warning instead of throwing. The static CreateInfo describes
 * the block with a fixed identifier, a fixed length and a caller-supplied presence test.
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
    /// Datenbaustein zum Zugriff auf Fehlermeldungsdaten
    /// </summary>
    public class DatenbausteinDbfe : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 76 is used twice: as the minimum record length in the constructor and as the end
        /// position of the FE field.
        /// </summary>
        public const int VorgegebeneLaenge = 76;

        /// <summary>
        /// Objekt mit festgelegten Eigenschaften anhand Feldspezifikation.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Die vorgegebene Kennung.
        /// </summary>
        public const string VorgebeneKennung = "DBFE";

        /// <summary>
        /// Datenbaustein, der auf bestimmte Feldpositionen zugreift.
        /// </summary>
        public DatenbausteinDbfe(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null) 
                throw new ArgumentNullException("owner");

            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");

            // Länge prüfen
            if (Satz.Length < VorgegebeneLaenge)
            {
                // The length test compares the whole record with 76 and does not include Offset,
                // so with Offset 10 a 76-character record passes here even though FE ends at 86;
                // getField then shortens that read.
                var errorMessage = "übergebener Datensatz zu kurz";
                log.Error(string.Format("[DatenbausteinDbfe] {0}", errorMessage));
                throw new ArgumentException(errorMessage, "owner");
            }

            //Kennung überprüfen
            var fieldSpecKe = fieldSpec["KE"];
            // Reads exactly four characters at KE's start shifted by Offset, e.g. Substring(0, 4)
            // for Offset 0; if that window runs past the record end, Substring throws
            // ArgumentOutOfRangeException, which is not caught here.
            var kennung = Satz.Substring(fieldSpecKe.StartPos + offset - 1, 4);
            // The four characters are compared untrimmed and case-sensitively, so a block shifted
            // by even one character fails this test.
            if (kennung != VorgebeneKennung)
            {
                // The message includes the four characters actually found, which helps to see how
                // far off the block position is.
                string errorMessage = string.Format("falsche Datensatzkennung ({0} anstatt DBFE)", kennung);
                log.Error(string.Format("[DatenbausteinDbfe] {0}", errorMessage));
                throw new ArgumentException(errorMessage, "owner");
            }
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
        /// Datentabelle der Felder eines Datenbausteins.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // FE takes everything from position 5 up to the fixed length, so the whole block is 76
            // characters wide.
            var fieldspecTable =
                new Dictionary<string, FeldSpec>
                    {
                        { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                        { "FE", new FeldSpec(5, VorgegebeneLaenge, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "FE", "FEHLER") },
                    };
            return fieldspecTable;
        }

        private static int DatenbausteinLaenge
        {
            // Returns the largest EndPos in the table, 76 with the current entries; it is
            // recomputed on every read.
            get { return fieldSpec.Select(x => x.Value.EndPos).Max(); }
        }

        /// <summary>
        /// Erzeuge das Informationsobjekt Datenbaustein DBFE.
        /// </summary>
        public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
        {
            // The length function ignores the record it is given and always returns
            // DatenbausteinLaenge, so every DBFE block counts as 76 characters; whether the block
            // is present is left to the caller's predicate.
            return new DatenbausteinInfo<T>(istVorhanden, rec => DatenbausteinLaenge)
            {
                Kennzeichen = VorgebeneKennung,
                Datentyp = typeof(DatenbausteinDbfe)
            };
        }

        /// <summary>
        /// Methode zur Feldzugriff.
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
            // An overrun does not fail: ende is cut to the record length and a warning is logged.
            // For example, with Offset 10 and an 80-character record, FE would end at 86; it is
            // cut to 80 and the read becomes Substring(14, 66).
            if (ende > Satz.Length)
            {
                log.WarnFormat("Fehler beim Feldzugriff: Endposition ({0}) hinter Feldende ({1})", ende, Satz.Length);
                ende = Satz.Length;
            }
            return Satz.Substring(start - 1, ende - start + 1).Trim();
            //Substring wertet Startposition Null aus
        }

        /// <summary>
        /// Methode zur Holung von Feldpositionen anhand der Kurzbezeichnung.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var fieldSpecs = fieldSpec[kurzBezeichnung];
            return getField(fieldSpecs.StartPos, fieldSpecs.EndPos);
        }

        //Felder
        #region Felder
        //// Kennung
        /// <summary>
        /// Kennung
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
                    log.Error(string.Format("[DatenbausteinDbfe.Kennung] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Fehler
        /// <summary>
        /// Fehler
        /// </summary>
        public string Fehler
        {
            get
            {
                try
                {
                    // Returns the FE text trimmed, so padding spaces at the end of the message are
                    // dropped.
                    return GetFieldByKurzBezeichnung("FE");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Fehler'";
                    log.Error(string.Format("[DatenbausteinDbfe.Fehler] {0}", errorMessage), e);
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
