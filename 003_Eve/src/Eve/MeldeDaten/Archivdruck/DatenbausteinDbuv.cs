/*
 * Reads a 41-character base block (keys KE, BBNRUV, MNR, ANUV) from the owner's record and exposes
 * the repeated DatenbausteinDbuvw blocks that follow it. A static key table gives 1-based
 * positions, and getField adds Offset, checks the bounds and returns the trimmed substring. ANUV
 * is parsed as the number of appended blocks. DbuvwPositions turns that count into record offsets,
 * and DatenbausteineDbuvw builds one DatenbausteinDbuvw per offset. The position array and the
 * list are both computed on first access and then kept for the life of the instance.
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
    /// Datenbaustein "DBUV"
    /// </summary>
    public class DatenbausteinDbuv : IDatenbaustein
    {
        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="DatenbausteinDbuv" />.
        /// </summary>
        /// <param name="owner">übergeordneter Datensatz</param>
        /// <param name="offset">Offset des Datenbausteins "DBUV" im Datensatz</param>
        public DatenbausteinDbuv(IDatensatz owner, int offset)
        {
            Owner  = owner;
            Offset = offset;
            
            if(owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // Must run after the null check, because Satz dereferences Owner.
            if(string.IsNullOrWhiteSpace(Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// Datensatz
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public int Offset { get; private set; }

        /// <summary>
        /// Gets the length of the base.
        /// </summary>
        /// <returns></returns>
        public static int GetBaseLength()
        {
            // Equals the end position of ANUV, the last base field; the first appended block
            // begins right after this length.
            return 41;
        }


        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
                   {
                       {"KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                       {"BBNRUV", new FeldSpec(5, 19, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRUV", "BBNR-UV")},
                       {"MNR", new FeldSpec(20, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "MNR", "MITGLIEDS-NR")},
                       {"ANUV", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ANUV", "ANZAHL-UV")}
                   };
        }


        /// <summary>
        /// Liest den Inhalt eines Felders im Baustein aus.
        /// </summary>
        /// <param name="startPos">Startposition des Felds</param>
        /// <param name="endPos">Endposition des Felds</param>
        /// <returns>gelesener Inhalt ohne Leerzeichen am Ende</returns>
        /// <exception cref="EveException">
        /// Anfangsposition kleiner Null
        /// or
        /// Anfangsposition größer als Endposition
        /// or
        /// Endposition hinter Feldende
        /// </exception>
        private string getField(int startPos, int endPos)
        {
            // Example: Offset 0 and ANUV (40..41) give from 40 and to 41, so Substring(39, 2)
            // reads the record's 40th and 41st characters.
            int from = startPos + Offset;
            int to   = endPos + Offset;
            
            if(from < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            if(from > to)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }

            if(to > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            
            // The length counts both ends of the field; Trim removes blanks on both sides, so a
            // field of only blanks becomes an empty string.
            return Satz.Substring(from - 1, to - from + 1).Trim();
        }


        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown key throws KeyNotFoundException, which the calling property wraps in
            // EveException.
            FeldSpec feldSpec = fieldSpec[kurzBezeichnung];
            
            return getField(feldSpec.StartPos, feldSpec.EndPos);
        }


        /// <summary>
        /// Cache for DbuvwPositions. It stays null until the count has been read successfully, so a
        /// failed parse is tried again on the next access.
        /// </summary>
        private int[] dbuvwPositions_;

        private int[] DbuvwPositions
        {
            get
            {
                if(dbuvwPositions_ == null)
                {
                    // Reads and parses ANUV. A blank or non-numeric value throws EveException
                    // here, and the array is then not assigned.
                    var dbuvwAnzahl = AnzahlAngehaengterDatenbausteine;

                    dbuvwPositions_ = new int[dbuvwAnzahl];

                    var dbuvwLength = DatenbausteinDbuvw.GetLength();

                    // The appended blocks start right after the 41-character base and sit back to
                    // back, each DatenbausteinDbuvw.GetLength() long. Example: Offset 200 and ANUV
                    // "03" give 241, 274 and 307. Each value becomes the Offset of one
                    // DatenbausteinDbuvw, whose first field then starts at the record's 242nd
                    // character, the one after ANUV.
                    var firstPos = Offset + GetBaseLength();
                    
                    for(var i = 0; i < dbuvwAnzahl; i++)
                    {
                        dbuvwPositions_[i] = firstPos + (i * dbuvwLength);
                    }
                }

                return dbuvwPositions_;
            }
        }


        /// <summary>
        /// Gets the anzahl datenbausteine dbuvw.
        /// </summary>
        /// <value>
        /// The anzahl datenbausteine dbuvw.
        /// </value>
        public int AnzahlDatenbausteineDbuvw
        {
            get
            {
                // Taken from the cached array, so ANUV is parsed only once; the value "00" gives 0
                // and an empty list below.
                return DbuvwPositions.Length;
            }
        }


        /// <summary>
        /// Built on first access; every later call returns the same list instance.
        /// </summary>
        private List<DatenbausteinDbuvw> _DatenbausteineDbuvw;

        /// <summary>
        /// Gets the datenbausteine dbuvw.
        /// </summary>
        /// <value>
        /// The datenbausteine dbuvw.
        /// </value>
        public IEnumerable<DatenbausteinDbuvw> DatenbausteineDbuvw
        {
            get
            {
                if(_DatenbausteineDbuvw == null)
                {
                    // Positions are not checked against the record length here. A block lying past
                    // the end is still created and fails only when one of its fields is read.
                    _DatenbausteineDbuvw = new List<DatenbausteinDbuvw>();

                    for(int idx = 0; idx != AnzahlDatenbausteineDbuvw; ++idx)
                    {
                        _DatenbausteineDbuvw.Add(new DatenbausteinDbuvw(Owner, DbuvwPositions[idx]));
                    }
                }

                return _DatenbausteineDbuvw;
            }
        }


        /// <summary>
        /// KENNUNG
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbuv.Kennung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// BBNR-UVT
        /// </summary>
        public string BetriebNrUvt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRUV");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebNrUvt'";
                    log.Error("[DatenbausteinDbuv.BetriebNrUvt] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// MITGLIEDS-NRU
        /// </summary>
        public string MitgliedsNrUnternehmenBeiUvt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("MNR");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'MitgliedsNrUnternehmenBeiUvt'";
                    log.Error("[DatenbausteinDbuv.MitgliedsNrUnternehmenBeiUvt] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// ANZAHL-UV
        /// </summary>
        public int AnzahlAngehaengterDatenbausteine
        {
            get
            {
                try
                {
                    // int.Parse runs on the trimmed two-character field, so two digits give 0 to
                    // 99. Blanks or letters raise a FormatException, which is wrapped below.
                    return int.Parse(GetFieldByKurzBezeichnung("ANUV"));
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'AnzahlAngehaengterDatenbausteine'";
                    log.Error("[DatenbausteinDbuv.AnzahlAngehaengterDatenbausteine] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        public IDatensatz Owner { get; private set; }

        /// <summary>
        /// The _log
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, 
                                                                MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once per type and shared by all instances.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    }
}
