/*
 * Reads the fields of a fixed-width data block from a text record owned by an IDatensatz. The
 * block starts Offset characters into the owner's record. A static table gives each field's
 * 1-based inclusive positions within the block. Each property turns its key into absolute
 * positions, checks them against the record length and returns the trimmed text. Failures are
 * logged and rethrown as EveException, and the record is re-read from the owner on each access.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbbv : IDatenbaustein
    {
        #region Field

        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created once per type during type initialization after log and shared by all instances;
        /// a duplicate key in the initializer would make type initialization throw.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Delegates to Owner on each call, so no record text is held by this object.
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        #endregion

        #region Konstruktoren/Destruktoren/Initialisierung

        /// <summary>
        /// The null check must run before the Satz check because Satz dereferences Owner; record
        /// length is validated only later, when a field is read.
        /// </summary>
        public DatenbausteinDbbv(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null)
                throw new ArgumentNullException("owner");

            if (String.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        #endregion

        #region IDatenbaustein Members

        /// <summary>
        /// Added to every block position. With Offset 0, KE is record characters 1..4; with Offset
        /// 611, it becomes 612..615.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Liefert die im jeweiligen Datensatz benutzten Felder und ihre Positionen.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // The fields are contiguous from 1 to 174, so reading VERW-ZWECK needs Satz.Length >=
            // 174 + Offset. IBAN takes 34 characters (30..63) and BIC 11 (64..74). Only StartPos
            // and EndPos affect reading.
            var result = new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(startPos:   1, endPos:   4, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Mussangabe,                kurzBezeichnung: "KE",                langBezeichnung: "KENNUNG") },
                { "ÜBVER", new FeldSpec(startPos:   5, endPos:   5, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.Mussangabe,                kurzBezeichnung: "ÜBVER",             langBezeichnung: "ÜBERWEISUNG/VERRECHNUNG/GUTSCHRIFT") },
                { "VERMO", new FeldSpec(startPos:   6, endPos:  11, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.MussangabeUnterBedingungen, kurzBezeichnung: "VERMO",             langBezeichnung: "VERMONAT") },
                { "KTO", new FeldSpec(startPos:  12, endPos:  21, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.MussangabeUnterBedingungen, kurzBezeichnung: "KTO",               langBezeichnung: "KONTONUMMER") },
                { "BLZ", new FeldSpec(startPos:  22, endPos:  29, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.MussangabeUnterBedingungen, kurzBezeichnung: "BLZ",               langBezeichnung: "BANKLEITZAHL") },
                { "IBAN", new FeldSpec(startPos:  30, endPos:  63, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Kannangabe,                 kurzBezeichnung: "IBAN",              langBezeichnung: "KONTONUMMER/IBAN") },
                { "BIC", new FeldSpec(startPos:  64, endPos:  74, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Kannangabe,                 kurzBezeichnung: "BIC",               langBezeichnung: "BIC") },
                { "KTO-INH", new FeldSpec(startPos:  75, endPos: 124, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Kannangabe,                 kurzBezeichnung: "KTO-INH",           langBezeichnung: "KONTOINHABER") },
                { "VERW-ZWECK", new FeldSpec(startPos: 125, endPos: 174, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt, kurzBezeichnung: "VERW-ZWECK",        langBezeichnung: "VERWENDUNGSZWECK") }
            };
            return result;
        }

        #region Feldzugriff 

        /// <summary>
        /// For example, with Offset 5, KTO (12..21) becomes 17..26, n = 10, and Substring(16, 10)
        /// is taken once Satz.Length &gt;= 26 is confirmed.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Test auf gueltige Ein/Ausgabe
            var startPosAbsolut = startPos + Offset;
            var endPosAbsolut = endPos + Offset;

            if (startPosAbsolut < 0)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            if (startPosAbsolut > endPosAbsolut)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // A record ending before the field's last character is reported here as EveException
            // instead of an ArgumentOutOfRangeException from Substring.
            if (endPosAbsolut > Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            var n = endPosAbsolut - startPosAbsolut + 1;
            // Subtracting one converts the 1-based position for the 0-based Substring; Trim turns
            // an all-blank field into an empty string.
            var s = Satz.Substring(startPosAbsolut - 1, n).Trim();
            return s;
        }

        /// <summary>
        /// Liefert den String von Position 'startPos' bis Position 'endPos'.
        /// </summary>
        /// <param name="kurzBezeichnung">kurz Bezeichnung</param>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // The key must match exactly, including the Ü in ÜBVER; a mismatch raises
            // KeyNotFoundException, which the calling property wraps.
            var fs = fieldSpec[kurzBezeichnung];
            return getField(fs.StartPos, fs.EndPos);
        }

        #endregion

        #endregion

        #region Eigenschaften

        /// <summary>
        /// All properties in this region read one key, log failures with the class and property
        /// name and rethrow EveException carrying the original as inner exception.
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
                    const string text = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbbv.Kennung] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string UberweisungOderVerrechnung
        {
            get
            {
                try
                {
                    // A single character at position 5, returned as a string even though the table
                    // marks it numeric.
                    return GetFieldByKurzBezeichnung("ÜBVER");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'UberweisungOderVerrechnung'";
                    log.Error("[DatenbausteinDbbv.UberweisungOderVerrechnung] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string VerreichnungMitBeitragsMonat
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("VERMO");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'VerreichnungMitBeitragsMonat'";
                    log.Error("[DatenbausteinDbbv.VerreichnungMitBeitragsMonat] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Kontonummer
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KTO");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Kontonummer'";
                    log.Error("[DatenbausteinDbbv.Kontonummer] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Bankleitzahl
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BLZ");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Bankleitzahl'";
                    log.Error("[DatenbausteinDbbv.Bankleitzahl] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// IBAN and KTO/BLZ occupy separate slots, so a record can carry either form; each property
        /// returns an empty string when its slot is blank.
        /// </summary>
        public string KontonummerIban
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("IBAN");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'KontonummerIban'";
                    log.Error("[DatenbausteinDbbv.KontonummerIban] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Bic
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BIC");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Bic'";
                    log.Error("[DatenbausteinDbbv.Bic] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string AngabenKontoinhaber
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KTO-INH");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'AngabenKontoinhaber'";
                    log.Error("[DatenbausteinDbbv.AngabenKontoinhaber] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Verwendungszweck
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("VERW-ZWECK");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Verwendungszweck'";
                    log.Error("[DatenbausteinDbbv.Verwendungszweck] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor and supplies the record for all field reads.
        /// </summary>
        public IDatensatz Owner { get; private set; }

        #endregion
    }
}
