/*
 * Wraps one fixed-width DSER record string and exposes its header fields and attached data blocks
 * as read-only properties, all read from the stored text when they are accessed. The constructor
 * checks only that the text is not blank and that the procedure code is in the supported list.
 * Record length is checked later, on each field access. Each field property looks up a one-based,
 * inclusive position range in a static table, cuts that slice out of Satz through getField, trims
 * it, and turns any failure into a logged EveException. Text after position 223 holds data blocks,
 * which are located by searching for four-letter tags. The flag characters at positions 218 to 223
 * decide which blocks are searched for, and Version decides how position 223 is read.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Satz and Ursprung are assigned only in the constructor and have private setters, so the
    /// lazily filled caches below never go stale once filled. Apart from those caches, instances
    /// hold no state that changes.
    /// </summary>
    public class DatensatzDser : IDatensatz
    {
        #region Feldspezifikation

        /// <summary>
        /// Ermöglicht den Zugriff auf die Spezifikation eines bestimmten Kurzfeldes.
        /// </summary>
        /// <returns>Einträge der Feldspezifikationen pro Kurzbezeichnung.</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are one-based and inclusive, so a field's length is EndPos - StartPos + 1;
            // for example, BBNRAB spans 10 to 24, which is fifteen characters. The ranges follow
            // one another without gaps from 1 to 223, except that MMDBAN and MMDBAA both name
            // position 223; the Version switches further down decide which meaning that single
            // character has. Only StartPos and EndPos are read in this class; the type and kind
            // columns are not consulted here.
            return new Dictionary<string, FeldSpec>
            {
                {"KE",          new FeldSpec(1,4,           FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "KE",           "KENNUNG"                 ) },
                {"VF",          new FeldSpec(5,9,           FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "VF",           "VERFAHREN"               ) },
                {"BBNRAB",      new FeldSpec(10,24,         FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "BBNRAB",       "BBNRABSENDER"            ) },
                {"BBNREP",      new FeldSpec(25,39,         FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "BBNREP",       "BBNREMPFAENGER"          ) },
                {"VERNR",       new FeldSpec(40,41,         FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "VERNR",        "VERSIONS-NR"             ) },
                {"ED",          new FeldSpec(42,61,         FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "ED",           "DATUMERSTELLUNG"         ) },
                {"FEKZ",        new FeldSpec(62,62,         FeldSpec.Typ.Numerisch,         FeldSpec.Art.MussangabeUnterBedingungen,"FEKZ",         "FEHLER-KENNZ"            ) },
                {"FEAN",        new FeldSpec(63,63,         FeldSpec.Typ.Numerisch,         FeldSpec.Art.MussangabeUnterBedingungen,"FEAN",         "FEHLER-ANZAHL"           ) },
                {"VSNR",        new FeldSpec(64,75,         FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.PflichtangabeSoweitBekannt,"VSNR",         "VSNR"                    ) },
                {"GEBDA",       new FeldSpec(76,83,         FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "GEBDA",        "GEBURTSDATUM"            ) },
                {"BBNRVU",      new FeldSpec(84,98,         FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "BBNRVU",       "BBNR-VU"                 ) },
                {"AZ-VU",       new FeldSpec(99,118,        FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Kannangabe,                "AZ-VU",        "AKTEN-ZEICHENVERURSACHER") },
                {"DS-ID",       new FeldSpec(119,138,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Kannangabe,                "DS-ID",        "DATENSATZ-ID"            ) },
                {"BBNRKK",      new FeldSpec(139,153,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "BBNRKK",       "BBNR-KK"                 ) },
                {"AZ-KK",       new FeldSpec(154,173,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.PflichtangabeSoweitBekannt,"AZ-KK",        "AKTEN-ZEICHENKK"         ) },
                {"BBNRAS",      new FeldSpec(174,188,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.PflichtangabeSoweitBekannt,"BBNRAS",       "BBNRABRECHNUNGSSTELLE"   ) },
                {"GD",          new FeldSpec(189,190,       FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "GD",           "ABGABE-GRUND"            ) },
                {"BESCH-SEIT",  new FeldSpec(191,198,       FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "BESCH-SEIT",   "BESCHÄFTIGTSEIT"         ) },
                {"ART-VERS",    new FeldSpec(199,199,       FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "ART-VERS",     "ART-DER-VERSICHERUNG"    ) },
                {"GE",          new FeldSpec(200,200,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "GE",           "GESCHLECHT"              ) },
                {"APRO",        new FeldSpec(201,201,       FeldSpec.Typ.Numerisch,         FeldSpec.Art.Mussangabe,                "APRO",         "ABRECHNUNGSPROGRAMM"     ) },
                {"RESERVE",     new FeldSpec(202,217,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "RESERVE",      "RESERVE"                 ) },
                {"MMDBAU",      new FeldSpec(218,218,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBAU",       "MMDBARBEITSUNFÄHIGKEIT"  ) },
                {"MMDBBT",      new FeldSpec(219,219,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBBT",       "MMDBBESCHÄFTIGUNGSVERBOT") },
                {"MMDBZU",      new FeldSpec(220,220,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBZU",       "MMDBZUSCHUSS"            ) },
                {"MMDBBV",      new FeldSpec(221,221,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBBV",       "MM-DBBANK"               ) },
                {"MMDBNA",      new FeldSpec(222,222,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBNA",       "MM-DBNAME"               ) },
                {"MMDBAN",      new FeldSpec(223,223,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBAN",       "MMDBANSCHRIFT"           ) },
                {"MMDBAA",      new FeldSpec(223,223,       FeldSpec.Typ.AlphaNumerisch,    FeldSpec.Art.Mussangabe,                "MMDBAA",       "MMDBANSPRECHPARTNER"     ) }
            };
        }

        /// <summary>
        /// One logger is shared by all instances. Every error message written through it is
        /// prefixed with the class and member name in brackets, so log lines can be traced to the
        /// property that failed.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// These are the procedure codes the constructor accepts. The array holds only AAG, so any
        /// other Ursprung makes construction throw.
        /// </summary>
        private static readonly VerfahrensKuerzel[] BekannteVerfahren = new[] { VerfahrensKuerzel.AAG };

        #region Feldspezifikation Cache

        /// <summary>
        /// The table is built once, when the type is first used, and is then shared as a lookup by
        /// all instances. Static initializers run in textual order, but GetFieldSpecifications
        /// depends on neither of the fields above.
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        #endregion Feldspezifikation Cache

        #endregion

        /// <summary>
        /// Minimallänge eines DSER-Satzes.
        /// </summary>
        private static int BaseLength
        {
            get
            {
                // 223 is the end position of the last fixed field. Used as a zero-based start
                // index for IndexOf, it points at the first character after the fixed part, which
                // is where the data-block tags are searched from. If Satz is shorter than 223
                // characters, the IndexOf calls that start here throw ArgumentOutOfRangeException.
                return 223;
            }
        }
        #region Feld

        /// <summary>
        /// Liefert ein Feld des Datensatzes.
        /// Trims ohne Trimchar
        /// </summary>
        /// <param name="startPos">Startposition in der Gesamtnachricht.</param>
        /// <param name="endPos">Endposition in der Gesamtnachricht.</param>
        /// <returns>Zeichenkette mit dem Inhalt des abgeholten Bereichs.</returns>
        private string getField(int startPos, int endPos)
        {
            // Plausibilitätsprüfungen
            if (startPos < 0)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            // Single-character fields such as FEKZ (62..62) have equal start and end positions and
            // pass this check.
            if (startPos > endPos)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // endPos may equal Satz.Length because positions are one-based; a record of exactly
            // 223 characters can still read MMDBAA at 223..223.
            if (endPos > this.Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // This converts the one-based inclusive range to Substring's zero-based start and
            // length. For VF (5..9), the call is Substring(4, 5), which yields characters 5
            // through 9. Trim then removes surrounding whitespace, so an all-blank field comes
            // back as an empty string rather than as spaces.
            return this.Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
        }

        /// <summary>
        /// Ermöglicht den Zugriff auf ein bestimmtes Element modifziert nach Feldspezifikation.
        /// Trims ohne Trimchar, ListenSeparatoren = ''.
        /// </summary>
        /// <param name="kurzBezeichnung">Kurzbezeichnung des erwünschten Feldes.</param>
        /// <returns></returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // The dictionary indexer throws KeyNotFoundException for an abbreviation that is not
            // in the table. Every caller in this class invokes this method inside a try block that
            // rethrows the error as EveException.
            FeldSpec spec = fieldSpec[kurzBezeichnung];

            // The spec's positions go straight to getField, so the range checks there also guard
            // every named field against records that are too short.
            return getField(spec.StartPos, spec.EndPos);
        }

        #endregion Feld

        #region Felder eines DSER

        /// <summary>
        /// Ermöglicht den Zugriff auf den Originalsatz.
        /// </summary>
        public string Satz { get; private set; }


        /// <summary>
        /// DatensatzDser.
        /// </summary>
        public DatensatzDser(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
        {
            // The owner is stored as given, without a null check.
            Owner = owner;
            // Null, empty and whitespace-only input are all rejected here. The message is logged
            // before the ArgumentException, which names the offending parameter, is thrown.
            if (string.IsNullOrWhiteSpace(satz))
            {
                var msg = "übergebener Datensatz null oder ohne Inhalt";
                log.Error("[DatensatzDser] " + msg);
                throw new ArgumentException(msg, nameof(satz));
            }

            // Array.Find returns the matching element, or the enum's default value when no element
            // matches; that result is compared with VerfahrensKuerzel.None. Because the list holds
            // only AAG, passing AAG returns AAG and the check passes.
            if (Array.Find(BekannteVerfahren, x => x == ursprung) == VerfahrensKuerzel.None)
            {
                var msg = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
                log.Error("[DatensatzDser] " + msg);
                throw new ArgumentException(msg, nameof(ursprung));
            }

            // Satz is assigned only after both checks succeed. Every field, position scan and data
            // block is derived from it later.
            Satz = satz;
            Ursprung = ursprung;
        }

        /// <summary>
        /// Ermöglicht den Zugriff auf den Ursprung des Meldedatensatzes.
        /// </summary>
        public VerfahrensKuerzel Ursprung { get; private set; }

        /// <summary>
        /// Liefert die Anzahl der DBFE-Bausteine.
        /// </summary>
        public int AnzahlDatenbausteineDbfe
        {
            get
            {
                // Reading the count triggers the DBFE tag scan on first access, and the result is
                // cached in dbfePositions_.
                return DbfePositions.Length;
            }
        }

        /// <summary>
        /// This holds the zero-based indices of the DBFE tags in Satz. It stays null until
        /// DbfePositions runs its first scan.
        /// </summary>
        int[] dbfePositions_;
        /// <summary>
        /// This caches the DBFE block objects, so every enumeration hands out the same instances.
        /// </summary>
        private IEnumerable<DatenbausteinDbfe> _DatenbausteineDbfe;

        /// <summary>
        /// Alle DBFE-Datenbausteine
        /// </summary>
        public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
        {
            get
            {
                // The list is built only once. Materialising it with ToList keeps later
                // enumerations from constructing new DatenbausteinDbfe objects each time.
                if(_DatenbausteineDbfe == null)
                {
                    // Each block receives this record and the zero-based index of its tag. Index x
                    // walks DbfePositions in order, so the blocks come out in ascending position
                    // order.
                    _DatenbausteineDbfe = Enumerable.Range(0, AnzahlDatenbausteineDbfe)
                        .Select(x => new DatenbausteinDbfe(this, DbfePositions[x]))
                        .ToList();
                }
                return _DatenbausteineDbfe;
            }
        }


        /// <summary>
        /// Liefert die nach DBFE-Position sortierte Liste mit allen vorhandenen DBFE-Datenbausteinen.
        /// </summary>
        private int[] DbfePositions
        {
            get
            {
                // The scan runs only on the first access.
                if (dbfePositions_ == null)
                {
                    var result = new List<int>();

                    // IndexOf returns -1 when the tag is missing, which fails the pos >=
                    // BaseLength test and ends the loop. After each hit, the next search starts 10
                    // characters past that hit. For example, tags at 230 and 260 give: 230 is
                    // added, the search from 240 finds 260, 260 is added, and the search from 270
                    // returns -1.
                    for(int pos = Satz.IndexOf("DBFE", BaseLength); pos >= BaseLength; pos += 10, pos = Satz.IndexOf("DBFE", pos))
                    {
                        result.Add(pos);
                    }
                    // When no tag is found, the result is an empty array rather than null, so
                    // later accesses also skip the rescan.
                    dbfePositions_ = result.ToArray();
                }
                return dbfePositions_;
            }
        }

        /// <summary>
        /// This cache stays null until the DBAU tag has been found.
        /// </summary>
        DatenbausteinDbau datenbausteinDbau_;
        /// <summary>
        /// Liefert den DBAU-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDbau DatenbausteinDbau
        {
            get
            {
                // The tag is searched for only while the MMDBAU flag at position 218 reads J and
                // nothing has been cached yet. If the flag is J but no tag is found, the field
                // stays null and the search repeats on every access. If the flag is not J, null is
                // returned without searching.
                if ( IstDatenbausteinDbauVorhanden && datenbausteinDbau_ == null)
                {
                    // This finds the first DBAU at or after zero-based index 223; that index is
                    // handed to the block constructor.
                    int pos = Satz.IndexOf("DBAU", BaseLength);

                    if (pos >= BaseLength)
                        datenbausteinDbau_ = new DatenbausteinDbau(this, pos);
                }

                return datenbausteinDbau_;
            }
        }

        DatenbausteinDbbt datenbausteinDbbt_;
        /// <summary>
        /// Liefert den DBBT-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDbbt DatenbausteinDbbt
        {
            get
            {
                // This follows the same pattern as DatenbausteinDbau, gated by the MMDBBT flag at
                // position 218's neighbour, position 219.
                if (IstDatenbausteinDbbtVorhanden && datenbausteinDbbt_ == null)
                {
                    // Only the first DBBT occurrence after the fixed part is used, even if the tag
                    // text appears again later.
                    int pos = Satz.IndexOf("DBBT", BaseLength);

                    if (pos >= BaseLength)
                        datenbausteinDbbt_ = new DatenbausteinDbbt(this, pos);
                }

                return datenbausteinDbbt_;
            }
        }

        DatenbausteinDbzu datenbausteinDbzu_;
        /// <summary>
        /// Liefert den DBZU-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDbzu DatenbausteinDbzu
        {
            get
            {
                // This is gated by the MMDBZU flag at position 220. When the flag is not J, null
                // is returned.
                if (IstDatenbausteinDbzuVorhanden && datenbausteinDbzu_ == null)
                {
                    int pos = Satz.IndexOf("DBZU", BaseLength);

                    // If the flag is set but no tag is found, nothing is cached and the next
                    // access searches again.
                    if (pos >= BaseLength)
                        datenbausteinDbzu_ = new DatenbausteinDbzu(this, pos);
                }

                return datenbausteinDbzu_;
            }
        }

        DatenbausteinDbbv datenbausteinDbbv_;
        /// <summary>
        /// Liefert den DBBV-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDbbv DatenbausteinDbbv
        {
            get
            {
                // This is gated by the MMDBBV flag at position 221, with the same
                // search-once-found caching as the other blocks.
                if (IstDatenbausteinDbbvVorhanden && datenbausteinDbbv_ == null)
                {
                    int pos = Satz.IndexOf("DBBV", BaseLength);

                    if (pos >= BaseLength)
                        datenbausteinDbbv_ = new DatenbausteinDbbv(this, pos);
                }

                return datenbausteinDbbv_;
            }
        }

        DatenbausteinDbna datenbausteinDbna_;
        /// <summary>
        /// Liefert den DBNA-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDbna DatenbausteinDbna
        {
            get
            {
                // This is gated by the MMDBNA flag at position 222.
                if (IstDatenbausteinDbnaVorhanden && datenbausteinDbna_ == null)
                {
                    int pos = Satz.IndexOf("DBNA", BaseLength);

                    // A position below 223 can only be the -1 that IndexOf returns for a missing
                    // tag, so this test reads as "tag found".
                    if (pos >= BaseLength)
                        datenbausteinDbna_ = new DatenbausteinDbna(this, pos);
                }

                return datenbausteinDbna_;
            }
        }

        DatenbausteinDban datenbausteinDban_;
        /// <summary>
        /// Liefert den DBAN-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDban DatenbausteinDban
        {
            get
            {
                // The flag used here reads position 223 only for Version 1 records; for every
                // other version it is false, so DBAN is never searched for in those records.
                if (IstDatenbausteinDbanVorhanden && datenbausteinDban_ == null)
                {
                    int pos = Satz.IndexOf("DBAN", BaseLength);

                    if (pos >= BaseLength)
                        datenbausteinDban_ = new DatenbausteinDban(this, pos);
                }

                return datenbausteinDban_;
            }
        }

        DatenbausteinDbaa datenbausteinDbaa_;
        /// <summary>
        /// Liefert den DBAA-Datenbaustein (null, falls nicht vorhanden).
        /// </summary>
        public DatenbausteinDbaa DatenbausteinDbaa
        {
            get
            {
                // This is the counterpart of DBAN. It reads the same position 223, but only for
                // records whose version is not 1.
                if (IstDatenbausteinDbaaVorhanden && datenbausteinDbaa_ == null)
                {
                    int pos = Satz.IndexOf("DBAA", BaseLength);

                    if (pos >= BaseLength)
                        datenbausteinDbaa_ = new DatenbausteinDbaa(this, pos);
                }

                return datenbausteinDbaa_;
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "Kennung".
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    // This reads positions 1 to 4, trimmed. As in every field property below, any
                    // failure, whether a record too short for the range or a key missing from the
                    // table, is logged and rethrown as EveException with the original exception
                    // kept as the inner exception.
                    var result = this.GetFieldByKurzBezeichnung("KE");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatensatzDser.Kennung] " + msg, exp);
                    throw new EveException(msg, exp);
                }
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "Verfahren".
        /// </summary>
        public string Verfahren
        {
            get
            {
                try
                {
                    // This reads positions 5 to 9.
                    var result = this.GetFieldByKurzBezeichnung("VF");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Verfahren'";
                    log.Error("[DatensatzDser.Verfahren] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "BetriebsNrAbsender".
        /// </summary>
        public string BetriebsNrAbsender
        {
            get
            {
                try
                {
                    // This reads positions 10 to 24, fifteen characters, as trimmed text.
                    var result = this.GetFieldByKurzBezeichnung("BBNRAB");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";
                    log.Error("[DatensatzDser.BetriebsNrAbsender] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "BetriebsNrEmpfaenger".
        /// </summary>
        public string BetriebsNrEmpfaenger
        {
            get
            {
                try
                {
                    // This reads positions 25 to 39.
                    var result = this.GetFieldByKurzBezeichnung("BBNREP");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
                    log.Error("[DatensatzDser.BetriebsNrEmpfaenger] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "VersionsNrDatensatz".
        /// </summary>
        public string VersionsNrDatensatz
        {
            get
            {
                try
                {
                    // This reads the two characters at positions 40 and 41; Version parses them.
                    var result = this.GetFieldByKurzBezeichnung("VERNR");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'VersionsNrDatensatz'";
                    log.Error("[DatensatzDser.VersionsNrDatensatz] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }

        /// <summary>
        /// Liefert die Versionsnummer des DSER-Datensatzes.
        /// </summary>
        public int Version
        {
            get
            {
                // The text is parsed as a base-10 number, so "01" gives 1. This getter has no try
                // block of its own: read errors arrive already wrapped by VersionsNrDatensatz,
                // while parse errors from Convert propagate as thrown. Abrechnungsprogramm and the
                // DBAN/DBAA flags call this inside their own try blocks and wrap those errors too.
                return Convert.ToInt32(VersionsNrDatensatz, 10);
            }
        }

        /// <summary>
        /// Liefert den Wert des Feldes "DatumErstellung".
        /// </summary>
        public string DatumErstellung
        {
            get
            {
                try
                {
                    // This reads positions 42 to 61 as raw text; no date parsing happens here.
                    var result = this.GetFieldByKurzBezeichnung("ED");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumErstellung'";
                    log.Error("[DatensatzDser.DatumErstellung] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "FehlerKennzeichen".
        /// </summary>
        public string FehlerKennzeichen
        {
            get
            {
                try
                {
                    // This reads the single character at position 62. HasErrors compares it with
                    // "1".
                    var result = this.GetFieldByKurzBezeichnung("FEKZ");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
                    log.Error("[DatensatzDser.FehlerKennzeichen] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "FehlerAnzahl".
        /// </summary>
        public int FehlerAnzahl
        {
            get
            {
                try
                {
                    // The field is a single character at position 63, so a parsed value can only
                    // be a single digit. A blank field trims to an empty string, which makes
                    // int.Parse throw FormatException; that surfaces as EveException.
                    var result = int.Parse(this.GetFieldByKurzBezeichnung("FEAN"));
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerAnzahl'";
                    log.Error("[DatensatzDser.FehlerAnzahl] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "Versicherungsnummer".
        /// </summary>
        public string Versicherungsnummer
        {
            get
            {
                try
                {
                    // This reads positions 64 to 75 and returns an empty string when they are
                    // blank.
                    var result = this.GetFieldByKurzBezeichnung("VSNR");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Versicherungsnummer'";
                    log.Error("[DatensatzDser.Versicherungsnummer] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "Geburtsdatum".
        /// </summary>
        public string Geburtsdatum
        {
            get
            {
                try
                {
                    // This reads positions 76 to 83 as text, without converting them to a date.
                    var result = this.GetFieldByKurzBezeichnung("GEBDA");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Geburtsdatum'";
                    log.Error("[DatensatzDser.Geburtsdatum] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "BetriebsNrVerursacher".
        /// </summary>
        public string BetriebsNrVerursacher
        {
            get
            {
                try
                {
                    // This reads positions 84 to 98.
                    var result = this.GetFieldByKurzBezeichnung("BBNRVU");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrVerursacher'";
                    log.Error("[DatensatzDser.BetriebsNrVerursacher] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "AktenzeichenVerursacher".
        /// </summary>
        public string AktenzeichenVerursacher
        {
            get
            {
                try
                {
                    // This reads positions 99 to 118; a blank value comes back as an empty string.
                    var result = this.GetFieldByKurzBezeichnung("AZ-VU");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'AktenzeichenVerursacher'";
                    log.Error("[DatensatzDser.AktenzeichenVerursacher] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "DatensatzId".
        /// </summary>
        public string DatensatzId
        {
            get
            {
                try
                {
                    // This reads positions 119 to 138.
                    var result = this.GetFieldByKurzBezeichnung("DS-ID");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'DatensatzId'";
                    log.Error("[DatensatzDser.DatensatzId] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "BetriebsNrEinzugstelleDesBeschaeftigten".
        /// </summary>
        public string BetriebsNrEinzugstelleDesBeschaeftigten
        {
            get
            {
                try
                {
                    // This reads positions 139 to 153.
                    var result = this.GetFieldByKurzBezeichnung("BBNRKK");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrEinzugstelleDesBeschaeftigten'";
                    log.Error("[DatensatzDser.BetriebsNrEinzugstelleDesBeschaeftigten] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "AktenzeichenKrankenkasse".
        /// </summary>
        public string AktenzeichenKrankenkasse
        {
            get
            {
                try
                {
                    // This reads positions 154 to 173.
                    var result = this.GetFieldByKurzBezeichnung("AZ-KK");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'AktenzeichenKrankenkasse'";
                    log.Error("[DatensatzDser.AktenzeichenKrankenkasse] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "BetriebsNrAbrechnungsStelle".
        /// </summary>
        public string BetriebsNrAbrechnungsStelle
        {
            get
            {
                try
                {
                    // This reads positions 174 to 188; a blank value comes back as an empty
                    // string.
                    var result = this.GetFieldByKurzBezeichnung("BBNRAS");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrAbrechnungsStelle'";
                    log.Error("[DatensatzDser.BetriebsNrAbrechnungsStelle] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "Abgabegrund".
        /// </summary>
        public string Abgabegrund
        {
            get
            {
                try
                {
                    // This reads the two characters at positions 189 and 190.
                    var result = this.GetFieldByKurzBezeichnung("GD");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Abgabegrund'";
                    log.Error("[DatensatzDser.Abgabegrund] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "BeschaeftigtSeit".
        /// </summary>
        public string BeschaeftigtSeit
        {
            get
            {
                try
                {
                    // This reads positions 191 to 198 as text.
                    var result = this.GetFieldByKurzBezeichnung("BESCH-SEIT");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'BeschaeftigtSeit'";
                    log.Error("[DatensatzDser.BeschaeftigtSeit] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "VersicherungsArt".
        /// </summary>
        public string VersicherungsArt
        {
            get
            {
                try
                {
                    // This reads the single character at position 199.
                    var result = this.GetFieldByKurzBezeichnung("ART-VERS");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'VersicherungsArt'";
                    log.Error("[DatensatzDser.VersicherungsArt] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "Geschlecht".
        /// </summary>
        public string Geschlecht
        {
            get
            {
                try
                {
                    // This reads the single character at position 200, trimmed; a blank gives an
                    // empty string.
                    var result = this.GetFieldByKurzBezeichnung("GE");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Geschlecht'";
                    log.Error("[DatensatzDser.Geschlecht] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }

        /// <summary>
        /// Liefert den Wert des Feldes "Abrechnungsprogramm".
        /// </summary>
        public int? Abrechnungsprogramm
        {
            get
            {
                try
                {
                    // Version 1 records yield null without touching position 201; every other
                    // version parses it. Because Version is evaluated inside the try, a bad
                    // version number also ends up as EveException.
                    switch (this.Version)
                    {
                        case 1:
                            return null;

                        default:
                            // Convert.ToInt32 on the trimmed single character gives, for example,
                            // 7 for "7". A blank trims to an empty string and throws
                            // FormatException, which the catch below wraps.
                            return Convert.ToInt32(this.GetFieldByKurzBezeichnung("APRO"));
                    }
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Abrechnungsprogramm'";
                    log.Error("[DatensatzDser.Abrechnungsprogramm] " + msg, exp);
                    throw new EveException(msg, exp);
                }
            }
        }

        /// <summary>
        /// Liefert den Wert des Feldes "Reserve".
        /// </summary>
        public string Reserve
        {
            get
            {
                try
                {
                    // This reads positions 202 to 217.
                    var result = this.GetFieldByKurzBezeichnung("RESERVE");
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve'";
                    log.Error("[DatensatzDser.Reserve] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbauVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbauVorhanden
        {
            get
            {
                try
                {
                    // The flag at position 218 counts as set for "J" or "j", because the value is
                    // upper-cased before the comparison. A blank or any other character gives
                    // false.
                    var result = this.GetFieldByKurzBezeichnung("MMDBAU").ToUpper() == "J";
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbauVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbauVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbbtVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbbtVorhanden
        {
            get
            {
                try
                {
                    // This is the flag at position 219 and uses the same case-insensitive J test.
                    var result = this.GetFieldByKurzBezeichnung("MMDBBT").ToUpper() == "J";
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbbtVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbbtVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbzuVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbzuVorhanden
        {
            get
            {
                try
                {
                    // This is the flag at position 220.
                    var result = this.GetFieldByKurzBezeichnung("MMDBZU").ToUpper() == "J";
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbzuVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbzuVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbbvVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbbvVorhanden
        {
            get
            {
                try
                {
                    // This is the flag at position 221.
                    var result = this.GetFieldByKurzBezeichnung("MMDBBV").ToUpper() == "J";
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbbvVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbbvVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbnaVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden
        {
            get
            {
                try
                {
                    // This is the flag at position 222.
                    var result = this.GetFieldByKurzBezeichnung("MMDBNA").ToUpper() == "J";
                    return result;
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbnaVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbnaVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }


        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbanVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden
        {
            get
            {
                try
                {
                    // Position 223 means DBAN only in Version 1 records. This switch and the one
                    // in IstDatenbausteinDbaaVorhanden are exact complements, so at most one of
                    // the two flags can be true.
                    switch (this.Version)
                    {
                        case 1:
                            return this.GetFieldByKurzBezeichnung("MMDBAN").ToUpper() == "J";

                        default:
                            // For any version other than 1, the character at 223 belongs to DBAA,
                            // so it is not read here at all.
                            return false;
                    }
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbanVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbanVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }	
            }
        }

        /// <summary>
        /// Liefert den Wert des Feldes "IstDatenbausteinDbaaVorhanden".
        /// </summary>
        public bool IstDatenbausteinDbaaVorhanden
        {
            get
            {
                try
                {
                    // This mirrors the DBAN switch: Version 1 records never report DBAA, and all
                    // other versions read position 223.
                    switch (this.Version)
                    {
                        case 1:
                            return false;

                        default:
                            return this.GetFieldByKurzBezeichnung("MMDBAA").ToUpper() == "J";
                    }
                }
                catch (Exception exp)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbaaVorhanden'";
                    log.Error("[DatensatzDser.IstDatenbausteinDbaaVorhanden] " + msg, exp);
                    throw new EveException(msg, exp);
                }
            }
        }

        /// <summary>
        /// Verweis auf die Meldedatensatzdatei
        /// </summary>
        public MeldeDatensatzDatei Owner { get; private set; }

        #endregion Felder eines DSER

        /// <summary>
        /// Liefert eine Enumeration der im DSER vorhanden Fehler.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DatenbausteinDbfe> Fehler
        {
            get
            {
                // This returns the same cached list as DatenbausteineDbfe, so both properties
                // expose identical instances.
                return this.DatenbausteineDbfe;
            }
        }

        /// <summary>
        /// Liefert eine Enumeration der im DSER vorhandenen Datenbausteine.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IDatenbaustein> Datenbausteine
        {
            // This is an iterator: nothing runs until enumeration, and each step re-reads its
            // flag, so an EveException can surface in the middle of a foreach. The order is fixed:
            // DBAN, DBAA, DBAU, DBBT, DBBV, DBNA, DBZU, then DBFE blocks in position order. When a
            // flag is J but its tag is not found, the block getter returns null and that null is
            // yielded.
            get
            {
                // Only one of DBAN and DBAA can be yielded for a given record, because Version
                // picks exactly one of the two flags.
                if (this.IstDatenbausteinDbanVorhanden)
                    yield return DatenbausteinDban;

                if (this.IstDatenbausteinDbaaVorhanden)
                    yield return DatenbausteinDbaa;

                if (this.IstDatenbausteinDbauVorhanden)
                    yield return DatenbausteinDbau;

                if (this.IstDatenbausteinDbbtVorhanden)
                    yield return DatenbausteinDbbt;

                if (this.IstDatenbausteinDbbvVorhanden)
                    yield return DatenbausteinDbbv;

                if (this.IstDatenbausteinDbnaVorhanden)
                    yield return DatenbausteinDbna;

                if (this.IstDatenbausteinDbzuVorhanden)
                    yield return DatenbausteinDbzu;

                // DBFE blocks have no flag character; they are appended whenever their tags occur
                // after position 223.
                foreach (var item in this.DatenbausteineDbfe)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// This is true only when position 62 trims to exactly "1"; "0" or a blank gives false. A
        /// record too short to contain position 62 makes the FehlerKennzeichen getter throw
        /// EveException instead.
        /// </summary>
        public bool HasErrors { get { return FehlerKennzeichen == "1"; } }
    }
}
