/*
 * Reads eleven fixed-width fields from the owner's record text; they are laid out back to back
 * from block position 1 to 41. Each public property passes its short code to
 * GetFieldByKurzBezeichnung, which looks up the positions in the static table. getField shifts
 * them by Offset, checks them against the record length and returns the trimmed text. Fields
 * marked numeric in the table are still returned as strings, so any conversion is up to the
 * caller. Any failure in a property is logged and rethrown as an EveException carrying the
 * property's name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Datenbaustein zum Zugriff auf Vorgangszeilendaten
    /// </summary>
    public class DatenbausteinDbez : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Objekt mit festgelegten Eigenschaften anhand Feldspezifikation.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

       /// <summary>
        /// Datenbaustein, der auf bestimmte Feldpositionen zugreift.
        /// </summary>
        public DatenbausteinDbez(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // Owner must be checked before Satz is read on the next check, since Satz dereferences
            // Owner.
            if (owner == null) 
                throw new ArgumentNullException("owner");

            // Only blankness is checked at construction; the record's length is not, so a short
            // record is noticed only when a field past its end is read.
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
        /// Datentabelle der Felder eines Datenbausteins.
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // The layout has no gaps: KE 1-4, KENNZST 5, LEAT 6-7, GDMQ 8-9, ZRBG 10-17, ZREN
            // 18-25, WG 26, EG 27-32, BY 33-39, KENNZRK 40, MMWE 41. A complete block therefore
            // spans 41 characters, and Satz must reach Offset + 41 for the last field to be
            // readable.
            var fieldspecTable =
                new Dictionary<string, FeldSpec>
                    {
                        { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                        { "KENNZST", new FeldSpec(5, 5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZSTORNO") },
                        { "LEAT", new FeldSpec(6, 7, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LEAT", "LEISTUNGSART") },
                        { "GDMQ", new FeldSpec(8, 9, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GDMQ", "ABGABEGRUND") },
                        { "ZRBG", new FeldSpec(10, 17, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUMBEGINN") },
                        { "ZREN", new FeldSpec(18, 25, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUMENDE") },
                        { "WG", new FeldSpec(26, 26, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "WG", "WAEHRUNGSKENNZ") },
                        { "EG", new FeldSpec(27, 32, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EG", "ENTGELT") },
                        { "BY", new FeldSpec(33, 39, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BY", "BEITRAGSANTEIL") },
                        { "KENNZRK", new FeldSpec(40, 40, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRK", "KENNZRECHTSKREIS") },
                        { "MMWE", new FeldSpec(41, 41, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMWE", "KENNZWIEDEREINGLIEDERUNG") },
                    };
            return fieldspecTable;
        }

        /// <summary>
        /// Methode zur Feldzugriff.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Offset is the number of record characters before this block, added to both one-based
            // ends; with Offset 50, KE becomes 51..54.
            var start = (startPos + Offset);
            var ende = (endPos + Offset);
            if (start < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            // Every table entry has StartPos <= EndPos and the same Offset is added to both ends,
            // so this check fires only if an entry in the table is inconsistent.
            if (start > ende)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // The check is per field: with Offset 0 and a 30-character record, Entgelt (ende 32)
            // throws, while Waehrungskennzeichen (ende 26) and all fields before it still read
            // fine.
            if (ende > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Worked example with Offset 0: ZRBG gives start 10 and ende 17, so this returns
            // Substring(9, 8) trimmed.
            return Satz.Substring(start - 1, ende - start + 1).Trim(); 
            //Substring wertet Startposition Null aus
        }

        /// <summary>
        /// Methode zur Holung von Feldpositionen anhand der Kurzbezeichnung.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown code makes the indexer throw KeyNotFoundException, which the calling
            // property wraps into an EveException.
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
                    log.Error(string.Format("[DatenbausteinDbez.Kennung] {0}", errorMessage), e);
                    // Whatever was thrown, including an EveException from getField, ends up as
                    // InnerException, and the message names only the property.
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// KennzeichenStorno
        /// <summary>
        /// KennzeichenStorno
        /// </summary>
        public string KennzeichenStorno
        {
            get
            {
                try
                {
                    // KENNZST is a single character at block position 5, so with Offset 0 this
                    // reads Substring(4, 1); a space there comes back as an empty string after
                    // Trim.
                    return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'KennzeichenStorno'";
                    log.Error(string.Format("[DatenbausteinDbez.KennzeichenStorno] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Leistungsart
        /// <summary>
        /// Leistungsart
        /// </summary>
        public string Leistungsart
        {
            get
            {
                try
                {
                    // LEAT is typed numeric in the table but returned as trimmed text, so "01"
                    // stays "01" and is not turned into 1.
                    return GetFieldByKurzBezeichnung("LEAT");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Leistungsart'";
                    log.Error(string.Format("[DatenbausteinDbez.Leistungsart] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Abgabegrund (Maßgebender Abgabegrund)
        /// <summary>
        /// Abgabegrund
        /// </summary>
        public string Abgabegrund
        {
            get
            {
                try
                {
                    // GDMQ takes positions 8 and 9, directly after LEAT; with Offset 0 this is
                    // Substring(7, 2).
                    return GetFieldByKurzBezeichnung("GDMQ");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Abgabegrund'";
                    log.Error(string.Format("[DatenbausteinDbez.Abgabegrund] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// ZeitraumBeginn
        /// <summary>
        /// ZeitraumBeginn
        /// </summary>
        public string ZeitraumBeginn
        {
            get
            {
                try
                {
                    // ZRBG covers eight characters at positions 10 to 17; with Offset 100 the
                    // getter reads Substring(109, 8), and Satz must be at least 117 characters
                    // long.
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'ZeitraumBeginn'";
                    log.Error(string.Format("[DatenbausteinDbez.ZeitraumBeginn] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// ZeitraumEnde
        /// <summary>
        /// ZeitraumEnde
        /// </summary>
        public string ZeitraumEnde
        {
            get
            {
                try
                {
                    // ZREN follows ZRBG directly at 18 to 25, so the two period fields together
                    // occupy positions 10 to 25 with no separator between them.
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'ZeitraumEnde'";
                    log.Error(string.Format("[DatenbausteinDbez.ZeitraumEnde] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Waehrungskennzeichen
        /// <summary>
        /// Waehrungskennzeichen
        /// </summary>
        public string Waehrungskennzeichen
        {
            get
            {
                try
                {
                    // WG is the single character at position 26; trimming turns a blank into an
                    // empty string, not a space.
                    return GetFieldByKurzBezeichnung("WG");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Waehrungskennzeichen'";
                    log.Error(string.Format("[DatenbausteinDbez.Waehrungskennzeichen] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Entgelt (Arbeitsentgelt)
        /// <summary>
        /// Entgelt
        /// </summary>
        public string Entgelt
        {
            get
            {
                try
                {
                    // EG covers the six characters 27 to 32; it is returned as text, so leading
                    // zeros stay and no amount conversion happens here.
                    return GetFieldByKurzBezeichnung("EG");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Entgelt'";
                    log.Error(string.Format("[DatenbausteinDbez.Entgelt] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Beitragsanteil
        /// <summary>
        /// Beitragsanteil
        /// </summary>
        public string Beitragsanteil
        {
            get
            {
                try
                {
                    // BY covers the seven characters 33 to 39, directly after EG; like EG it is
                    // returned unparsed.
                    return GetFieldByKurzBezeichnung("BY");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Beitragsanteil'";
                    log.Error(string.Format("[DatenbausteinDbez.Beitragsanteil] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// KennzeichenRechtskreis
        /// <summary>
        /// KennzeichenRechtskreis
        /// </summary>
        public string KennzeichenRechtskreis
        {
            get
            {
                try
                {
                    // KENNZRK is the single character at position 40; with Offset 0 this reads
                    // Substring(39, 1).
                    return GetFieldByKurzBezeichnung("KENNZRK");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'KennzeichenRechtskreis'";
                    log.Error(string.Format("[DatenbausteinDbez.KennzeichenRechtskreis] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Wiedereingliederungsfall
        /// <summary>
        /// Wiedereingliederungsfall
        /// </summary>
        public string Wiedereingliederungsfall
        {
            get
            {
                try
                {
                    // MMWE at position 41 is the last field, so reading it requires the record to
                    // extend to Offset + 41.
                    return GetFieldByKurzBezeichnung("MMWE");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Wiedereingliederungsfall'";
                    log.Error(string.Format("[DatenbausteinDbez.Wiedereingliederungsfall] {0}", errorMessage), e);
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
