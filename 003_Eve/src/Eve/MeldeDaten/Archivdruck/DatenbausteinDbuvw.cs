/*
 * Reads one 33-character repeated block (keys BBNRGTnn, GTSTnn, UVEGnn, ARBSTDnn) from the owner's
 * record at a given offset. DatenbausteinDbuv creates one instance per appended block and spaces
 * the instances by GetLength(). A static table maps each key to 1-based positions inside the
 * block, and GetField shifts them by Offset, checks them against the record and returns the
 * trimmed text. Each property wraps any failure in a logged EveException. All values, including
 * those declared numeric, are returned as strings read fresh from the owner on every call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Datenbaustein "DBUVW"
    /// </summary>
    public class DatenbausteinDbuvw : IDatenbaustein
    {
        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="DatenbausteinDbuvw" />.
        /// </summary>
        /// <param name="owner">übergeordneter Datensatz</param>
        /// <param name="offset">Offset des Datenbausteins "DBUVW" im Datensatz</param>
        public DatenbausteinDbuvw(IDatensatz owner, int offset)
        {
            Owner  = owner;
            Offset = offset;
            
            if(owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // Comes after the null check because Satz reads Owner.Satz.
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
        /// Returns the length of this class
        /// </summary>
        /// <returns></returns>
        public static int GetLength()
        {
            // Must equal the end of the last field (ARBSTDnn, 33). DatenbausteinDbuv uses this
            // value as the distance between consecutive blocks, so changing it shifts every block
            // after the first.
            return 33;
        }

        
        /// <summary>
        /// Fields lie back to back from 1 to 33. The Typ values are kept in the spec but GetField
        /// does not use them.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
                   {
                       {
                           "BBNRGTnn", new FeldSpec(1, 15, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRGTnn",
                                                    "BBNR-GTS-nn")
                           },
                       {
                           "GTSTnn",
                           new FeldSpec(16, 23, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "GTSTnn", "GT-STELLE-nn")
                           },
                       {
                           "UVEGnn", new FeldSpec(24, 29, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "UVEGnn",
                                                  "UV-EG-nn")
                           },
                       {
                           "ARBSTDnn",
                           new FeldSpec(30, 33, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ARBSTDnn", "ARBSTD-nn")
                           }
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
        private string GetField(int startPos, int endPos)
        {
            // Example: Offset 274, the second block after a base at Offset 200, and UVEGnn
            // (24..29) give from 298 and to 303, read as Substring(297, 6).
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

            // to equal to Satz.Length is allowed; beyond that the block runs past the record,
            // which is reported as EveException instead of a Substring error.
            if(to > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            
            // Converts the 1-based start to a 0-based index and counts both ends; Trim strips
            // blanks on both sides.
            return Satz.Substring(from - 1, to - from + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown key throws KeyNotFoundException, which the calling property logs and
            // wraps.
            var feldSpec = FieldSpec[kurzBezeichnung];
            
            return GetField(feldSpec.StartPos, feldSpec.EndPos);
        }

        /// <summary>
        /// BBNR-GTnn
        /// </summary>
        public string BetriebsNrUvtGefahrTarif
        {
            get
            {
                try
                {
                    // The log entry and the exception message spell the property name out
                    // literally, so renaming the property leaves them unchanged.
                    return GetFieldByKurzBezeichnung("BBNRGTnn");
                }
                catch(Exception e)
                {
                    Log.Error("[DatenbausteinDbuvw.BetriebsNrUvtGefahrTarif] Fehler beim Zugriff auf 'BetriebsNrUvtGefahrTarif'", e);
                    throw new EveException("Fehler beim Zugriff auf 'BetriebsNrUvtGefahrTarif'", e);
                }
            }
        }

        /// <summary>
        /// GT-STELLE-nn
        /// </summary>
        public string Gefahrtarifstelle
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GTSTnn");
                }
                catch(Exception e)
                {
                    Log.Error("[DatenbausteinDbuvw.Gefahrtarifstelle] Fehler beim Zugriff auf 'Gefahrtarifstelle'", e);
                    throw new EveException("Fehler beim Zugriff auf 'Gefahrtarifstelle'", e);
                }
            }
        }

        /// <summary>
        /// UV-EG-nn
        /// </summary>
        public string BeitragspflichtigesArbeitsentgeltZurUv
        {
            get
            {
                try
                {
                    // UVEGnn is declared numeric but returned as its raw six-character text; no
                    // number conversion happens here.
                    return GetFieldByKurzBezeichnung("UVEGnn");
                }
                catch(Exception e)
                {
                    Log.Error("[DatenbausteinDbuvw.BeitragspflichtigesArbeitsentgeltZurUv] Fehler beim Zugriff auf 'BeitragspflichtigesArbeitsentgeltZurUv'", e);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragspflichtigesArbeitsentgeltZurUv'", e);
                }
            }
        }


        /// <summary>
        /// ARBSTD-nn
        /// </summary>
        public string GeleisteteArbeitsstunden
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ARBSTDnn");
                }
                catch(Exception e)
                {
                    Log.Error("[DatenbausteinDbuvw.GeleisteteArbeitsstunden] Fehler beim Zugriff auf 'GeleisteteArbeitsstunden'", e);
                    throw new EveException("Fehler beim Zugriff auf 'GeleisteteArbeitsstunden'", e);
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
        /// The log
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName,
                                                                MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once when the type is initialised and shared by every instance.
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> FieldSpec = GetFieldSpecifications();
    }
}
