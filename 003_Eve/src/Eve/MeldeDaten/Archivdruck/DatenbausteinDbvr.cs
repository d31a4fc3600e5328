/*
 * Reads the 20-character block with keys KE, GDMQ, BRNR and VSNRZH from the owner's record at a
 * given character offset. A static table maps each key to 1-based inclusive positions inside the
 * block. GetFieldByKurzBezeichnung resolves a key, and getField shifts the positions by Offset,
 * checks them against the record length and returns the trimmed substring. Each of the four public
 * properties reads one key and turns any failure into a logged EveException. No value is cached,
 * so every read reflects the owner's current record.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Datenbaustein &quot;DBVR&quot;
    /// </summary>
    public class DatenbausteinDbvr : IDatenbaustein
    {
        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="DatenbausteinDbvr" />.
        /// </summary>
        /// <param name="owner">übergeordneter Datensatz</param>
        /// <param name="offset">Offset des Datenbausteins "DBVR" im Datensatz</param>
        public DatenbausteinDbvr(IDatensatz owner, int offset)
        {
            Owner  = owner;
            Offset = offset;

            if(owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // Only reached with a non-null owner, since Satz dereferences Owner; an empty or
            // whitespace record is rejected.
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
        /// Fields lie back to back from 1 to 20. Typ and Art are stored but getField does not read
        /// them.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
                   {
                       {
                           "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE",
                                              "KENNUNG")
                           },
                       {
                           "GDMQ", new FeldSpec(5, 6, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GDMQ",
                                                "ABGABEGRUND")
                           },
                       {
                           "BRNR",
                           new FeldSpec(7, 8, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BRNR", "BEREICHS-NRVA")
                           },
                       {
                           "VSNRZH",
                           new FeldSpec(9, 20, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen,
                                        "VSNRZH", "VSNRVERGABE")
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
        private string getField(int startPos, int endPos)
        {
            // Example: Offset 50 and BRNR (7..8) give from 57 and to 58, read as Substring(56, 2),
            // the record's 57th and 58th characters.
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

            // An end exactly at Satz.Length is allowed; one past it is reported as EveException
            // instead of a Substring error.
            if(to > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            
            // The length counts both ends of the field; Trim removes blanks on both sides, so a
            // blank field becomes an empty string.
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
        /// Kennung
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    // Any exception, including the EveException from getField, is logged with the
                    // property name and rethrown as a new EveException whose InnerException holds
                    // the cause.
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbvr.Kennung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }
        /// <summary>
        /// ABGABEGRUND
        /// </summary>
        public string Abgabegrund
        {
            get
            {
                try
                {
                    // GDMQ is declared numeric but returned as text, so leading zeros are kept.
                    return GetFieldByKurzBezeichnung("GDMQ");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Abgabegrund'";
                    log.Error("[DatenbausteinDbvr.Abgabegrund] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// BEREICHS-NRVA
        /// </summary>
        public string BereichsnummerVergabeanstalt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BRNR");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BereichsnummerVergabeanstalt'";
                    log.Error("[DatenbausteinDbvr.BereichsnummerVergabeanstalt] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// VSNRVERGABE
        /// </summary>
        public string Versicherungsnummer
        {
            get
            {
                try
                {
                    // VSNRZH is marked MussangabeUnterBedingungen. When it holds only blanks, Trim
                    // makes the result an empty string, not null.
                    return GetFieldByKurzBezeichnung("VSNRZH");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Versicherungsnummer'";
                    log.Error("[DatenbausteinDbvr.Versicherungsnummer] " + msg, e);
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
        /// Built once per type and shared by every instance.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    }
}
