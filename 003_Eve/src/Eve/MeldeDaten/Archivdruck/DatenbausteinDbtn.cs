/*
 * Reads the fixed-width block with keys KE through RESERVE from the text record of an owning
 * IDatensatz, starting at a given character offset. A static table maps each short key to a
 * 1-based start and end position inside the block. GetFieldByKurzBezeichnung looks a key up, and
 * getField shifts the positions by Offset, checks them against the record and cuts out the trimmed
 * substring. Each public property reads one key, logs any failure and rethrows it wrapped in an
 * EveException. Nothing is cached, so every property call reads the owner's current Satz again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Datenbaustein &quot;DBTN&quot;
    /// </summary>
    public class DatenbausteinDbtn : IDatenbaustein
    {
        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="DatenbausteinDbtn" />.
        /// </summary>
        /// <param name="owner">übergeordneter Datensatz</param>
        /// <param name="offset">Offset des Datenbausteins "DBTN" im Datensatz</param>
        public DatenbausteinDbtn(IDatensatz owner, int offset)
        {
            Owner  = owner;
            Offset = offset;

            // Owner is assigned before this check, but a null owner still ends construction here
            // with ArgumentNullException, before Satz is touched.
            if(owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // This check must stay after the null check, because Satz reads Owner.Satz. A record
            // that is null, empty or only whitespace is rejected here. The record length is not
            // compared with the block end, so a short record fails only when a field past its end
            // is read.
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
            // Not cached: each field read fetches the owner's record again, so field values follow
            // whatever the owner holds at that moment.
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
        /// Builds the layout table for the whole block. Positions are 1-based and inclusive
        /// relative to the block start, and the fields lie back to back from 1 to 108. The keys are
        /// exactly the strings the properties pass in. The Typ and Art values are stored but
        /// getField does not consult them, so every field comes back as a trimmed string.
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
                            "SOFOPFL", new FeldSpec(5, 5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "SOFOPFL",
                                               "SOFORTMELDEPFLICHT")
                           },
                        {
                            "DATENTSO",
                            new FeldSpec(6, 13, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "DATENTSO",
                                         "ENTSCHEIDUNG-SO")
                            },
                        {
                            "GUELTSO",
                            new FeldSpec(14, 21, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "GUELTSO",
                                         "GUELTIGKEITSO")
                            },
                        {
                            "BBNRENTSO",
                            new FeldSpec(22, 36, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen,
                                         "BBNRENTSO", "KK-ENTSCHEIDUNG-SO")
                            },
                        {
                            "INSOLVUPFL", new FeldSpec(37, 37, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "INSOLVUPFL",
                                               "INSOLVENZGELD")
                           },
                        {
                            "DATENTIU",
                            new FeldSpec(38, 45, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "DATENTIU",
                                         "ENTSCHEIDUNG-IU")
                            },
                        {
                            "GUELTIU",
                            new FeldSpec(46, 53, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "GUELTIU",
                                         "GUELTIGKEITIU")
                            },
                        {
                            "BBNRENTIU",
                            new FeldSpec(54, 68, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen,
                                         "BBNRENTIU", "KK-ENTSCHEIDUNG-IU")
                            },

                        {
                            "U1PFL", new FeldSpec(69, 69, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "U1PFL",
                                               "UMLAGEPFLICHT-U1")
                           },
                        {
                            "DATENTU1",
                            new FeldSpec(70, 77, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "DATENTU1",
                                         "DATUM-ENTSCHEIDUNG-U1")
                            },
                        {
                            "GUELTU1",
                            new FeldSpec(78, 85, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "GUELTU1",
                                         "GUELTIGKEITU1")
                            },
                        {
                            "BBNRENTU1",
                            new FeldSpec(86, 100, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen,
                                         "BBNRENTU1", "KK-ENTSCHEIDUNG-U1")
                            },
                        {
                            "RESERVE", new FeldSpec(101, 108, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE",
                                               "RESERVE")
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
            // Positions are 1-based within the block, and Offset counts the record characters
            // before it. Example: Offset 10 and KE (1..4) give from 11 and to 14, and the
            // Substring below takes index 10 with length 4, which is the record's 11th to 14th
            // character.
            int from = startPos + Offset;
            int to   = endPos + Offset;

            // Rejects a start that lies before the record, which a negative Offset can cause.
            if(from < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            // The table below never triggers this, because each of its starts is at most its end;
            // the check guards the method itself.
            if(from > to)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }

            // to may equal Satz.Length, in which case the field ends on the record's last
            // character. One more and the read would run past the end, which is reported as
            // EveException instead of the ArgumentOutOfRangeException Substring would raise.
            if(to > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            
            // Converts the 1-based from to a 0-based index. The length to - from + 1 counts both
            // ends, so a one-character field such as SOFOPFL (5..5) yields length 1. Trim strips
            // whitespace on both sides, so a field of only blanks returns an empty string.
            return Satz.Substring(from - 1, to - from + 1).Trim();
        }


        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown key makes the dictionary indexer throw KeyNotFoundException, which the
            // calling property catches and wraps like any other failure.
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
                // Every property follows this pattern. Any exception, including the EveException
                // already thrown by getField, is logged with the property name and rethrown as a
                // new EveException. Callers therefore see one exception type, and the original
                // cause sits in InnerException.
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbtn.Kennung] " + msg, e);
                    // Passing e as inner exception keeps the bounds or lookup error that actually
                    // failed; the message only names the property.
                    throw new EveException(msg, e);
                }
            }
        }
        /// <summary>
        /// Unterliegt Sofortmeldepflicht
        /// </summary>
        public string UnterliegtSofortMeldepflicht
        {
            get
            {
                try
                {
                    // SOFOPFL is the single character at block position 5 and is returned as text,
                    // with no conversion to a boolean.
                    return GetFieldByKurzBezeichnung("SOFOPFL");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'UnterliegtSofortMeldepflicht'";
                    log.Error("[DatenbausteinDbtn.UnterliegtSofortMeldepflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// ENTSCHEIDUNG-SO
        /// </summary>
        /// <returns></returns>
        public string DatumEntscheidungSofortMeldepflicht
        {
            get
            {
                try
                {
                    // DATENTSO covers positions 6 to 13 and is returned as raw text; no date
                    // parsing happens here, so an unfilled field comes back empty after trimming.
                    return GetFieldByKurzBezeichnung("DATENTSO");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumEntscheidungSofortMeldepflicht'";
                    log.Error("[DatenbausteinDbtn.DatumEntscheidungSofortMeldepflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// GUELTIGKEITSO
        /// </summary>
        public string DatumAbWannSofortMeldepflicht
        {
            get
            {
                try
                {
                    // GUELTSO occupies positions 14 to 21, directly after the decision date, and
                    // is likewise returned as text.
                    return GetFieldByKurzBezeichnung("GUELTSO");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumAbWannSofortMeldepflicht'";
                    log.Error("[DatenbausteinDbtn.DatumAbWannSofortMeldepflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// KK-ENTSCHEIDUNG-SO
        /// </summary>
        public string BetriebsNrKksEntschSofortMeldepflicht
        {
            get
            {
                try
                {
                    // BBNRENTSO spans 15 characters, from position 22 to 36.
                    return GetFieldByKurzBezeichnung("BBNRENTSO");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrKksEntschSofortMeldepflicht'";
                    log.Error("[DatenbausteinDbtn.BetriebsNrKksEntschSofortMeldepflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// INSOLVENZGELD
        /// </summary>
        public string BetriebUnterliegtInsolvenzUmlagePflicht
        {
            get
            {
                try
                {
                    // INSOLVUPFL is the single character at position 37 and opens the second group
                    // of four fields.
                    return GetFieldByKurzBezeichnung("INSOLVUPFL");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebUnterliegtInsolvenzUmlagePflicht'";
                    log.Error("[DatenbausteinDbtn.BetriebUnterliegtInsolvenzUmlagePflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// ENTSCHEIDUNG-IU
        /// </summary>
        public string DatumEntscheidungInsolvenzUmlagePflicht
        {
            get
            {
                try
                {
                    // The IU group repeats the layout of the SO group shifted by 32 positions:
                    // flag 37, decision date 38..45, validity 46..53, number 54..68.
                    return GetFieldByKurzBezeichnung("DATENTIU");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumEntscheidungInsolvenzUmlagePflicht'";
                    log.Error("[DatenbausteinDbtn.DatumEntscheidungInsolvenzUmlagePflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// GUELTIGKEITIU
        /// </summary>
        public string DatumAbWannInsolvenzUmlagePflicht
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GUELTIU");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumAbWannInsolvenzUmlagePflicht'";
                    log.Error("[DatenbausteinDbtn.DatumAbWannInsolvenzUmlagePflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// KK-ENTSCHEIDUNG-IU
        /// </summary>
        public string BetriebsNrKksEntschInsolvenzUmlagePflicht
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRENTIU");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrKksEntschInsolvenzUmlagePflicht'";
                    log.Error("[DatenbausteinDbtn.BetriebsNrKksEntschInsolvenzUmlagePflicht] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// UMLAGEPFLICHT-U1
        /// </summary>
        public string BetriebUnterliegtPflichtU1
        {
            get
            {
                try
                {
                    // The U1 group is shifted by 32 again: flag 69, dates 70..77 and 78..85,
                    // number 86..100.
                    return GetFieldByKurzBezeichnung("U1PFL");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebUnterliegtPflichtU1'";
                    log.Error("[DatenbausteinDbtn.BetriebUnterliegtPflichtU1] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// DATUM-ENTSCHEIDUNG-U1
        /// </summary>
        public string DatumEntscheidungPflichtU1
        {
            get
            {
                try
                {
                    // DATENTU1 (70..77) has the same eight-character layout as DATENTSO and
                    // DATENTIU.
                    return GetFieldByKurzBezeichnung("DATENTU1");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumEntscheidungPflichtU1'";
                    log.Error("[DatenbausteinDbtn.DatumEntscheidungPflichtU1] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// GUELTIGKEITU1
        /// </summary>
        public string DatumGueltigkeitPflichtU1
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GUELTU1");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumGueltigkeitPflichtU1'";
                    log.Error("[DatenbausteinDbtn.DatumGueltigkeitPflichtU1] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// KK-ENTSCHEIDUNG-U1
        /// </summary>
        public string BetriebsNrKksEntscheidungPflichtU1
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRENTU1");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrKksEntscheidungPflichtU1'";
                    log.Error("[DatenbausteinDbtn.BetriebsNrKksEntscheidungPflichtU1] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }


        /// <summary>
        /// RESERVE
        /// </summary>
        public string Reserve
        {
            get
            {
                try
                {
                    // RESERVE is the last field (101..108), and its end marks the block length of
                    // 108. A record must therefore reach Offset + 108 characters for this read to
                    // succeed.
                    return GetFieldByKurzBezeichnung("RESERVE");
                }
                catch(Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve'";
                    log.Error("[DatenbausteinDbtn.Reserve] " + msg, e);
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
        /// Built once when the type is initialised and shared by every instance; lookups only read
        /// it.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    }
}
