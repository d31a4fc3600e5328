/*
 * Reads the employee-identification block, which holds identifier, names, title, sex and birth
 * date, from a fixed-width text record owned by an IDatensatz, starting at a given Offset. Each
 * property passes a short key to GetFieldByKurzBezeichnung, which looks up the 1-based inclusive
 * positions in the static table and slices the owner's current Satz through getField. Values are
 * trimmed on both sides. Any failure is logged and rethrown as an EveException that carries the
 * original error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbmi : IDatenbaustein
    {
        /// <summary>
        /// Satz is read only after the owner is confirmed non-null, because it dereferences Owner;
        /// a null, empty or whitespace-only record fails immediately.
        /// </summary>
        public DatenbausteinDbmi(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            if (string.IsNullOrWhiteSpace(Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        // ReSharper disable once InconsistentNaming
        private string Satz => Owner.Satz;

        /// <summary>
        /// Shifts every table position: with Offset 20, FMNA (25..54) is read from record positions
        /// 45..74.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Positions are 1-based and inclusive, so FMNA 25..54 and VONA 55..84 are 30 characters
        /// each, and the block as a whole ends at 153.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE"    , new FeldSpec(1   ,4  , FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE"   , "KENNUNG") },
                { "KEAN"  , new FeldSpec(5   ,24 , FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KEAN" , "KENNUNG-ARBNEHM") },
                { "FMNA"  , new FeldSpec(25  ,54 , FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "FMNA" , "FAMILIENNAME") },
                { "VONA"  , new FeldSpec(55  ,84 , FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VONA" , "VORNAME") },
                { "VOSA"  , new FeldSpec(85  ,104, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "VOSA" , "VORSATZWORT") },
                { "NAZU"  , new FeldSpec(105 ,124, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NAZU" , "NAMENSZUSATZ") },
                { "TITEL" , new FeldSpec(125 ,144, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "TITEL" , "TITEL") },
                { "GE"    , new FeldSpec(145 ,145, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "GE","GESCHLECHT") },
                { "GBDT"  , new FeldSpec(146 ,153, FeldSpec.Typ.Numerisch     , FeldSpec.Art.Mussangabe, "GBDT", "GEBURTSDATUM") }
            };
        }

        /// <summary>
        /// Shifts the range by Offset, rejects a negative start, a reversed range or an end past
        /// the record, then converts to a 0-based Substring. Example with Offset 0: VONA becomes
        /// Substring(54, 30).
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            int startPosRel = startPos + Offset;
            int endPosRel = endPos + Offset;

            if (startPosRel < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (startPosRel > endPosRel)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            if (endPosRel > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            // Both leading and trailing spaces are removed, so an all-blank optional field such as
            // VOSA returns an empty string, not null.
            return Satz.Substring(startPosRel - 1, endPosRel - startPosRel + 1).Trim();
        }

        /// <summary>
        /// A key missing from the table throws KeyNotFoundException, which the property getter
        /// wraps like any other error.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var spec = fieldSpec[kurzBezeichnung];

            return getField(spec.StartPos, spec.EndPos);
        }

        // 10.2 Kennung
        public string Kennung
        {
            get 
            { 
                try 
                {
                    return GetFieldByKurzBezeichnung("KE");
                } 
                catch ( Exception ex) 
                { 
                    // The same text is used in both the log entry and the EveException; the
                    // bracketed prefix only goes to the log. The getters below follow this
                    // pattern.
                    const string exMsg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbmi.Kennung] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.3 Kennung Arbeitnehmer beim Arbeigeber
        public string KennungArbeitnehmerBeimArbeitgeber
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KEAN");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'KennungArbeitnehmerBeimArbeitgeber'";
                    log.Error("[DatenbausteinDbmi.KennungArbeitnehmerBeimArbeitgeber] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.4 Familienname
        public string Familienname
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("FMNA");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Familienname'";
                    log.Error("[DatenbausteinDbmi.Familienname] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.5 Vorname
        public string Vorname
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("VONA");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Vorname'";
                    log.Error("[DatenbausteinDbmi.Vorname] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.6 Vorsatzwort
        public string Vorsatzwort
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("VOSA");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Vorsatzwort'";
                    log.Error("[DatenbausteinDbmi.Vorsatzwort] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.7 Namenszusatz
        public string Namenszusatz
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("NAZU");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Namenszusatz'";
                    log.Error("[DatenbausteinDbmi.Namenszusatz] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.8 Titel
        public string Titel
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("TITEL");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Titel'";
                    log.Error("[DatenbausteinDbmi.Titel] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.9 Geschlecht
        public string Geschlecht
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GE");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Geschlecht'";
                    log.Error("[DatenbausteinDbmi.Geschlecht] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        // 10.10 Geburtsdatum
        public string Geburtsdatum
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GBDT");
                }
                catch (Exception ex)
                {
                    const string exMsg = "Fehler beim Zugriff auf 'Geburtsdatum'";
                    log.Error("[DatenbausteinDbmi.Geburtsdatum] " + exMsg, ex);
                    throw new EveException(exMsg, ex);
                }
            }
        }

        /// <summary>
        /// Created in a static initializer, so DeclaringType is this class and the logger is named
        /// after it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once at type initialization and shared by all instances; getters only read from
        /// it.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        #region IDatenbaustein Members

        /// <summary>
        /// Assigned only in the constructor; every field read goes through it to the owner's
        /// current Satz.
        /// </summary>
        public IDatensatz Owner { get; private set; }
        
        #endregion
    }
}
