/*
 * Reads the fields of one fixed-width data block out of a text record owned by an IDatensatz. The
 * block starts Offset characters into the owner's record string. A static table maps each field
 * key to 1-based inclusive start and end positions within the block. Each public property looks up
 * its key, converts the positions to absolute ones, checks them against the record length and
 * returns the trimmed substring. Any failure is logged and rethrown as EveException. The record is
 * read from the owner on every access, so the only order required is that the owner has a
 * non-blank record when the constructor runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbbm : IDatenbaustein
    {
        #region Field

        /// <summary>
        /// Created once per type during static initialization;
        /// MethodBase.GetCurrentMethod().DeclaringType resolves to this class there, so log entries
        /// are filed under it in the EveMain.LogRepositoryName repository.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once when the type is first used and shared by all instances. Static initializers
        /// run in textual order, so log exists before this table is built. A duplicate key in the
        /// initializer would throw during type initialization and make the whole class unusable.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Returns Owner.Satz on each call and keeps no copy, so field reads reflect the owner's
        /// current record text.
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        #endregion

        #region Konstruktoren/Destruktoren/Initialisierung

        /// <summary>
        /// Owner is assigned before the checks because the Satz getter used in the second check
        /// goes through Owner.
        /// </summary>
        public DatenbausteinDbbm(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // This check has to come before the Satz check; otherwise reading Satz on a null owner
            // would fail with a NullReferenceException instead of this ArgumentNullException.
            if (owner == null)
                throw new ArgumentNullException("owner");

            // Only emptiness is checked here. Whether the record is long enough is checked per
            // field in getField, so a short record still constructs and fails only when a field
            // beyond its end is read.
            if (String.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        #endregion

        #region IDatenbaustein Members

        /// <summary>
        /// Number of characters in the record that come before this block; it is added to each
        /// block-relative position. With Offset 0, KE covers record characters 1..4; with Offset
        /// 100, it covers 101..104.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Liefert die im jeweiligen Datensatz benutzten Felder und ihre Positionen.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are 1-based, inclusive and relative to the block start. The fields follow
            // each other without gaps from 1 to 611, with RESERVE filling 112..611 (500
            // characters). Reading every field therefore needs Satz.Length >= 611 + Offset.
            // Lookups go by the dictionary key, not by kurzBezeichnung; the two are not identical
            // for KENNZST, and the property uses the key. Only StartPos and EndPos are used when
            // reading, so Typ and Art do not change what is returned.
            var result = new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(startPos:    1, endPos:    4, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Mussangabe,                  kurzBezeichnung: "KE",                   langBezeichnung: "KENNUNG") },
                { "KENNZST", new FeldSpec(startPos:    5, endPos:    5, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Mussangabe,                  kurzBezeichnung: "KENNTST",              langBezeichnung: "KENNZ-STORNO") },
                { "AVSNR", new FeldSpec(startPos:    6, endPos:   17, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AVSNR",                langBezeichnung: "AENDERUNG-VSNR") },
                { "APERSGR", new FeldSpec(startPos:   18, endPos:   20, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "APERSGR",              langBezeichnung: "AENDERUNG-PERSONEN-GRUPPE") },
                { "AGD", new FeldSpec(startPos:   21, endPos:   22, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AGD",                  langBezeichnung: "AENDERUNG-ABGABEGRUND") },
                { "ASASC", new FeldSpec(startPos:   23, endPos:   25, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "ASASC",                langBezeichnung: "AENDERUNG-STAATSANGE-HOERIGKEITS-SC") },
                { "AKENNZGLE", new FeldSpec(startPos:   26, endPos:   26, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AKENNZGLE",            langBezeichnung: "AENDERUNG-KENNZ-GLEITZONE") },
                { "AZRBG", new FeldSpec(startPos:   27, endPos:   34, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AZRBG",                langBezeichnung: "AENDERUNG-ZEITRAUM-BEGINN") },
                { "AZREN", new FeldSpec(startPos:   35, endPos:   42, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AZREN",                langBezeichnung: "AENDERUNG-ZEITRAUM-ENDE") },
                { "AEG", new FeldSpec(startPos:   43, endPos:   48, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AEG",                  langBezeichnung: "AENDERUNG-ENTGELT") },
                { "ABYGR", new FeldSpec(startPos:   49, endPos:   52, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "ABYGR",                langBezeichnung: "AENDERUNG-BEITRAGS-GRUPPE") },
                { "ATTSC", new FeldSpec(startPos:   53, endPos:   61, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "ATTSC",                langBezeichnung: "AENDERUNG-TAETIGKEITS-SC") },
                { "AKENNZRK", new FeldSpec(startPos:   62, endPos:   62, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AKENNZRK",             langBezeichnung: "AENDERUNG-KENNZ-RECHTSKREIS") },
                { "AKENNZMF", new FeldSpec(startPos:   63, endPos:   63, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AKENNZMF",             langBezeichnung: "AENDERUNG-KENNZ-MEHRFACH") },
                { "AZRBG-KV", new FeldSpec(startPos:   64, endPos:   71, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AZRBG-KV",             langBezeichnung: "AENDERUNG-ZEITRAUM-BEGINN-KV") },
                { "AZREN-KV", new FeldSpec(startPos:   72, endPos:   79, typ: FeldSpec.Typ.Numerisch,         art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AZREN-KV",             langBezeichnung: "AENDERUNG-ZEITRAUM-ENDE-KV") },
                { "AEZEG", new FeldSpec(startPos:   80, endPos:   87, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "AEZEG",                langBezeichnung: "AENDERUNG-EINMALIGES-ENTGELT") },
                { "ALFDKV", new FeldSpec(startPos:   88, endPos:   95, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "ALFDKV",               langBezeichnung: "AENDERUNG-LAUFENDES-ENTGELT-KV/PV") },
                { "ALFDRV", new FeldSpec(startPos:   96, endPos:  103, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "ALFDRV",               langBezeichnung: "AENDERUNG-LAUFENDES-ENTGELT-RV") },
                { "ALFDAV", new FeldSpec(startPos:  104, endPos:  111, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.PflichtangabeSoweitBekannt,  kurzBezeichnung: "ALFDAV",               langBezeichnung: "AENDERUNG-LAUFENDES-ENTGELT-ALV") },
                { "RESERVE", new FeldSpec(startPos:  112, endPos:  611, typ: FeldSpec.Typ.AlphaNumerisch,     art: FeldSpec.Art.Mussangabe,                  kurzBezeichnung: "RESERVE",              langBezeichnung: "") }
            };
            return result;
        }

        #region Feldzugriff

        /// <summary>
        /// Turns block-relative positions into record positions, validates them and cuts the field
        /// out. For example, with Offset 10, AVSNR (6..17) becomes 16..27, which requires
        /// Satz.Length &gt;= 27.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Test auf gueltige Ein/Ausgabe
            var startPosAbsolut = startPos + Offset;
            var endPosAbsolut = endPos + Offset;

            // Rejects positions that lie before the record once Offset is added, such as a
            // negative Offset larger than the field start.
            if (startPosAbsolut < 0)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            // Guards against a spec whose end lies before its start; adding the same Offset to
            // both keeps their order, so this depends only on the table entry.
            if (startPosAbsolut > endPosAbsolut)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // Reports a record that is too short for this field as EveException rather than
            // letting Substring throw.
            if (endPosAbsolut > Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // The positions are inclusive, so 16..27 gives n = 12, and a one-character field such
            // as KENNZST (5..5) gives n = 1.
            var n = endPosAbsolut - startPosAbsolut + 1;
            // The start is shifted by one because Substring is 0-based: 16..27 becomes
            // Substring(15, 12). Trim removes the blank padding on both sides, so an unfilled
            // field comes back as an empty string, not as spaces.
            var s = Satz.Substring(startPosAbsolut - 1, n).Trim();
            return s;
        }

        /// <summary>
        /// Liefert den String von Position 'startPos' bis Position 'endPos'.
        /// </summary>
        /// <param name="kurzBezeichnung">kurz Bezeichnung</param>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown key makes the indexer throw KeyNotFoundException; the calling property
            // catches it and wraps it like any other failure.
            var fs = fieldSpec[kurzBezeichnung];
            return getField(fs.StartPos, fs.EndPos);
        }

        #endregion

        #endregion

        #region Eigenschaften

        /// <summary>
        /// All the field properties below follow this pattern. They read one key through
        /// GetFieldByKurzBezeichnung, log any exception under the class and property name, and
        /// rethrow EveException with a property-specific message and the original as inner
        /// exception.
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
                    log.Error("[DatenbausteinDbbm.Kennung] " + text, e);
                    // An EveException from getField is wrapped again here, so callers see the
                    // property name in the outer message and the position error in the inner one.
                    throw new EveException(text, e);
                }
            }
        }

        public string KennzeichenStorno
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'KennzeichenStorno'";
                    log.Error("[DatenbausteinDbbm.KennzeichenStorno] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string AenderungVsnr
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVSNR");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'AenderungVsnr'";
                    log.Error("[DatenbausteinDbbm.AenderungVsnr] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string AenderungPersonenGruppe
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("APERSGR");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'AenderungPersonenGruppe'";
                    log.Error("[DatenbausteinDbbm.AenderungPersonenGruppe] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// AGD spans block positions 21..22, two characters, returned as a trimmed string even
        /// though the table marks it numeric.
        /// </summary>
        public string AenderungAbgabegrund
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AGD");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'AenderungAbgabegrund'";
                    log.Error("[DatenbausteinDbbm.AenderungAbgabegrund] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string AenderungStaatsangehoerigkeitsSchluessel
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ASASC");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'AenderungStaatsangehoerigkeitsSchluessel'";
                    log.Error("[DatenbausteinDbbm.AenderungStaatsangehoerigkeitsSchluessel] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Gleitzone
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AKENNZGLE");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Gleitzone'";
                    log.Error("[DatenbausteinDbbm.Gleitzone] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// AZRBG covers eight characters (27..34). It is returned as text; nothing here parses it
        /// as a date.
        /// </summary>
        public string MeldungZeitraumBeginn
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AZRBG");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'MeldungZeitraumBeginn'";
                    log.Error("[DatenbausteinDbbm.MeldungZeitraumBeginn] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string MeldungZeitraumEnde
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AZREN");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'MeldungZeitraumEnde'";
                    log.Error("[DatenbausteinDbbm.MeldungZeitraumEnde] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Entgelt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AEG");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Entgelt'";
                    log.Error("[DatenbausteinDbbm.Entgelt] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Beitragsgruppe
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ABYGR");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Beitragsgruppe'";
                    log.Error("[DatenbausteinDbbm.Beitragsgruppe] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Taetigkeitsschluessel
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ATTSC");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Taetigkeitsschluessel'";
                    log.Error("[DatenbausteinDbbm.Taetigkeitsschluessel] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Rechtskreis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AKENNZRK");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Rechtskreis'";
                    log.Error("[DatenbausteinDbbm.Rechtskreis] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string Mehrfachbeschaeftigung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AKENNZMF");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Mehrfachbeschaeftigung'";
                    log.Error("[DatenbausteinDbbm.Mehrfachbeschaeftigung] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ZeitraumBeginnKV
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AZRBG-KV");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ZeitraumBeginnKV'";
                    log.Error("[DatenbausteinDbbm.ZeitraumBeginnKV] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ZeitraumEndeKV
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AZREN-KV");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ZeitraumEndeKV'";
                    log.Error("[DatenbausteinDbbm.ZeitraumEndeKV] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string EntgeltEinmalig
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AEZEG");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'EntgeltEinmalig'";
                    log.Error("[DatenbausteinDbbm.EntgeltEinmalig] " + text, e);
                    throw new EveException(text, e);
                }

            }
        }

        /// <summary>
        /// Reads ALFDKV (88..95); the RV and AV variants below read the next two eight-character
        /// slots, 96..103 and 104..111.
        /// </summary>
        public string EntgeltLaufend
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ALFDKV");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'EntgeltLaufend'";
                    log.Error("[DatenbausteinDbbm.EntgeltLaufend] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string EntgeltLaufendRV
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ALFDRV");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'EntgeltLaufendRV'";
                    log.Error("[DatenbausteinDbbm.EntgeltLaufendRV] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string EntgeltLaufendAV
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ALFDAV");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'EntgeltLaufendAV'";
                    log.Error("[DatenbausteinDbbm.EntgeltLaufendAV] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// The widest field, 500 characters at 112..611. It is the only one whose read needs the
        /// record to reach Offset + 611.
        /// </summary>
        public string Reserve
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("RESERVE");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Reserve'";
                    log.Error("[DatenbausteinDbbm.Reserve] " + text, e);
                    throw new EveException(text, e);
                }

            }
        }

        /// <summary>
        /// Set only in the constructor; its Satz supplies the text for every field read.
        /// </summary>
        public IDatensatz Owner { get; private set; }

        #endregion
    }
}
