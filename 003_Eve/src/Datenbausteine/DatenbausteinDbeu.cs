/*
 * Reads three fixed-width fields from the owner's record text: a four-character identifier, a
 * numeric field at positions 5 to 7 and an alphanumeric field at positions 8 to 27. Each public
 * property looks up its short code in the static field table. getField then shifts the table's
 * one-based inclusive positions by Offset, checks them against the record length and returns the
 * trimmed substring. Every property catches any failure on that path, logs it and rethrows it as
 * an EveException named after the property, so callers only see that one exception type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Datenbaustein zum Zugriff auf Rohdaten
    /// </summary>
    public class DatenbausteinDbeu : IDatenbaustein
    {
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Objekt mit festgelegten Eigenschaften anhand Feldspezifikation.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

       /// <summary>
        /// Datenbaustein, der auf bestimmte Feldpositionen zugreift.
        /// </summary>
        public DatenbausteinDbeu(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // The null check has to come before the Satz check below, because Satz reads
            // Owner.Satz and would fail on a null owner.
            if (owner == null) 
                throw new ArgumentNullException("owner");

            // A record that is null, empty or only whitespace is rejected at construction, so
            // getField can later rely on Satz being a non-empty string.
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
            // Positions are one-based and inclusive, relative to the start of this block: KE
            // covers characters 1 to 4, GBLD 5 to 7 and EUVSNR 8 to 27, so a full block needs 27
            // characters after Offset.
            var fieldspecTable =
                new Dictionary<string, FeldSpec>
                    {
                        { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                        { "GBLD", new FeldSpec(5, 7, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GBLD", "GB-LAND") },
                        { "EUVSNR", new FeldSpec(8, 27, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "EUVSNR", "EUVSNR") },
                    };
            return fieldspecTable;
        }

        /// <summary>
        /// Methode zur Feldzugriff.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Offset is added to both ends, so it counts the record characters that come before
            // the block; with Offset 0, KE maps to 1..4, and with Offset 10 it maps to 11..14.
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
            // A field that runs past the end of the record is an error here, not a shorter result;
            // with Offset 0, a 20-character record fails for EUVSNR (ende 27) but still yields KE
            // and GBLD.
            if (ende > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Converts the one-based start to Substring's zero-based index and takes ende - start
            // + 1 characters; for GBLD with Offset 0 that is Substring(4, 3). Trim removes
            // padding, so an all-blank field comes back as an empty string.
            return Satz.Substring(start - 1, ende - start + 1).Trim(); 
            //Substring wertet Startposition Null aus
        }

        /// <summary>
        /// Methode zur Holung von Feldpositionen anhand der Kurzbezeichnung.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown short code; the
            // property wrappers turn that into an EveException as well.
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
                    // The original exception is logged with a tag naming class and property, and
                    // is kept as InnerException of the new EveException, so the cause is visible
                    // in both places.
                    log.Error(string.Format("[DatenbausteinDbeu.Kennung] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// Geburtsland
        /// <summary>
        /// Geburtsland
        /// </summary>
        public string Geburtsland
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GBLD");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'Geburtsland'";
                    log.Error(string.Format("[DatenbausteinDbeu.Geburtsland] {0}", errorMessage), e);
                    throw new EveException(errorMessage, e);
                }
            }
        }

        //// EuropaeischeVsnr
        /// <summary>
        /// EuropaeischeVsnr
        /// </summary>
        public string EuropaeischeVsnr
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EUVSNR");
                }
                catch (Exception e)
                {
                    const string errorMessage = "Fehler beim Zugriff auf 'EuropaeischeVsnr'";
                    log.Error(string.Format("[DatenbausteinDbeu.EuropaeischeVsnr] {0}", errorMessage), e);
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
