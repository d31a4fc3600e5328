/*
 * Reads one fixed-width data block out of the record text held by an owning IDatensatz and
 * describes errors found in it. A static table maps each short field name to a 1-based, inclusive
 * character range. Every public property looks up its range, shifts it by the block's Offset, cuts
 * that span out of Owner.Satz and trims it. A second static table maps error codes to a short
 * field name and a message, and GetFehlerInfo joins the two tables with the field's current value.
 * Both tables are built once, when the type is initialized, and are shared by all instances; each
 * instance holds only Owner and Offset.
 */
namespace Eve.MeldeDaten.Archivdruck
{
    using System;
    using System.Collections.Generic;
    using log4net;

    /// <summary>
    /// Values are not cached: every getter slices Owner.Satz again on each access, so reading a
    /// property twice costs two dictionary lookups and two substrings. No property parses, converts
    /// or validates what it returns.
    /// </summary>
    public class DatenbausteinDbke : IDatenbaustein
    {
        /// <summary>
        /// Static logger in the EveMain.LogRepositoryName repository, named after the declaring
        /// type found through reflection. The property getters use it to record a failed read
        /// before they rethrow.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Short field name mapped to its position range and names. It is filled once by
        /// GetFieldSpecifications during type initialization and only read afterwards.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Error code mapped to its FehlerSpezifikation. Static field initializers run in textual
        /// order, and this table does not depend on fieldSpec, so their order does not matter.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Owner supplies the record text and offset shifts every 1-based field position into it.
        /// With offset 0, field KE is characters 1 to 4 of the record; with offset 200, it is
        /// characters 201 to 204. The record length is not checked here, so a record that is too
        /// short fails only when a property is read.
        /// </summary>
        public DatenbausteinDbke(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // This check has to come before the Satz check, because Satz dereferences Owner and
            // would otherwise raise a NullReferenceException instead of an ArgumentNullException.
            if (owner == null)
                throw new ArgumentNullException("owner");

            // Rejects a record that is null, empty or all whitespace. The check runs once, at
            // construction; later reads go through Owner.Satz again and see whatever it returns at
            // that time.
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        /// <summary>
        /// Forwards to the owner on every access, so the block never keeps its own copy of the
        /// record text.
        /// </summary>
        private string Satz { get { return Owner.Satz; } }

        /// <summary>
        /// Added to each StartPos and EndPos in getField. It is set only by the constructor, so one
        /// instance always reads the same slice of the record.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Builds the layout of the block. The ranges tile positions 1 to 153 with no gaps or
        /// overlaps, so reading the last field, ABFGEZ, needs Satz.Length of at least Offset + 153.
        /// The collection initializer calls Add, so a duplicated key throws during type
        /// initialization and makes every later use of the class fail with a
        /// TypeInitializationException.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Reads use only StartPos and EndPos; GetFehlerInfo also uses the long name. Typ and
            // Art are not consulted anywhere in this class, so fields typed as numeric, including
            // AVENVG typed NumerischNk, come back as raw text.
            return new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "AVEND", new FeldSpec(5, 12, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVEND", "AV-DV-ENDE") },
                { "AVBFR", new FeldSpec(13, 13, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AVBFR", "BEFRISTETES-AV-DV") },
                { "AVBFSCHR", new FeldSpec(14, 14, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVBFSCHR", "SCHRIFTLICHE-BEFRISTUNG") },
                { "AVBFURSP", new FeldSpec(15, 22, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVBFURSP", "DATUM-URSPR-BEFRISTUNG") },
                { "AVBFABSCHL", new FeldSpec(23, 30, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVBFABSCHL", "ABSCHLUSS-BEFRISTETER-ARBEITSVERTRAG") },
                { "AVBFABVL", new FeldSpec(31, 38, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVBFABVL", "VERLAENGERUNG-BEFRISTETER-ARBEITSVERTRAG") },
                { "AVBFRL", new FeldSpec(39, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVBFRL", "BEFRISTUNG-LAENGER-ALS-ZWEI-MONATE") },
                { "AVKUEAM", new FeldSpec(40, 47, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVKUEAM", "ENTLASSUNGKUENDIGUNG-AV") },
                { "AVUWFWZ", new FeldSpec(48, 48, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AVUWFWZ", "UNWIDERRUFLICHE-FREISTELLUNG-MIT-WEITERZAHLUNG") },
                { "AVUWFWZBEG", new FeldSpec(49, 56, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVUWFWZBEG", "BEGINN-UNWIDERRUFLICHE-FREISTELLUNG-MIT-WEITERZAHLUNG") },
                { "AVUWFWZEND", new FeldSpec(57, 64, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVUWFWZEND", "ENDE-UNWIDERRUFLICHE-FREISTELLUNG-MIT-WEITERZAHLUNG") },
                { "AVLETZTRL", new FeldSpec(65, 70, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVLETZTRL", "LETZTE-VOLLSTAENDIGE-ENTGELTABRECHNUNG") },
                { "AVKUEDU", new FeldSpec(71, 71, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVKUEDU", "ENTLASSUNGKUENDIGUNG-AV-DURCH") },
                { "AVKUESCH", new FeldSpec(72, 72, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVKUESCH", "KUENDIGUNGENTLASSUNG-SCHRIFTLICH") },
                { "AVKUEBETR", new FeldSpec(73, 73, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVKUEBETR", "BETRIEBSBEDINGTE-KUENDIGUNG-AVKUEBETR") },
                { "AVKUESCHUKL", new FeldSpec(74, 74, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVKUESCHUKL", "KUENDIGUNGSSCHUTZKLAGE-GEM-PARAGRAPH-4-KSCHG") },
                { "AVKUEZUST", new FeldSpec(75, 75, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVKUEZUST", "ART-DER-ZUSTELLUNG-DER-KUENDIGUNG") },
                { "AVKUEAL", new FeldSpec(76, 76, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVKUEAL", "KUENDIGUNGSANLASS-ENTLASSUNGSANLASS") },
                { "AVKUEALAM", new FeldSpec(77, 77, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVKUEALAM", "KUENDIGUNGSANLASS-ABMAHNUNG") },
                { "AVAMDAT", new FeldSpec(78, 85, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVAMDAT", "DATUM-DER-ABMAHNUNG") },
                { "AVKUEZVB", new FeldSpec(86, 86, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVKUEZVB", "ZUSAETZLICHE-KUENDIGUNGSVEREINBARUNGEN") },
                { "SAW", new FeldSpec(87, 87, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "SAW", "SOZIALAUSWAHL-VORGENOMMEN") },
                { "SAWPRSC", new FeldSpec(88, 90, FeldSpec.Typ.Numerisch, FeldSpec.Art.Kannangabe, "SAWPRSC", "SOZIALAUSWAHLPRUEFUNG-VON-AA") },
                { "AGKUEAM", new FeldSpec(91, 98, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AGKUEAM", "KUENDIGUNG-DURCH-AG-WAERE-WANN-AUSGESPROCHEN-WORDEN") },
                { "AGKUEZU", new FeldSpec(99, 106, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AGKUEZU", "KUENDIGUNG-DURCH-AG-WAERE-ZU-WELCHEM-ZEITPUNKT-AUSGESPROCHEN-WORDEN") },
                { "KF", new FeldSpec(107, 109, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KF", "KUENDIGUNGS-FRIST") },
                { "KFZE", new FeldSpec(110, 110, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KFZE", "KUENDIGUNGS-FRIST-ZEITEINHEIT") },
                { "KFBZ", new FeldSpec(111, 111, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KFBZ", "BEZUGSZEITPUNKT-KUENDIGUNGSFRIST") },
                { "KA", new FeldSpec(112, 112, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "KA", "AUSSCHLUSS-DER-KUENDIGUNG") },
                { "KAU", new FeldSpec(113, 113, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "KAU", "ZEITLICH-UNBEGRENZTER-AUSSCHLUSS-DER-KUENDIGUNG") },
                { "KAUAUG", new FeldSpec(114, 114, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "KAUAUG", "GRUND-FUER-AUFHEBUNG-ZEITLICH-UNBEGRENZTEN-AUSSCHLUSS-DER-KUENDIGUNG") },
                { "OKGL", new FeldSpec(115, 115, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "OKGL", "ORDENTLICHE-KUENDIGUNG-NUR-GEGEN-LEISTUNG-ZULAESSIG") },
                { "OKGLFG", new FeldSpec(116, 116, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "OKGLFG", "FRISTGEBUNDENE-KUENDIGUNG-BEI-ORDENTLICHER-KUENDIGUNG-GEGEN-LEISTUNG-MOEGLICH") },
                { "AVENLZ", new FeldSpec(117, 117, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVENLZ", "LEISTUNGSZAHLUNG-BEI-BEENDIGUNG-DES-AV-DV") },
                { "AVENLZG", new FeldSpec(118, 119, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVENLZG", "GRUND-FUER-UNGEWISSHEIT-AUF-LEISTUNGSZAHLUNG") },
                { "BVEGEN", new FeldSpec(120, 120, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "BVEGEN", "ARBEITSENTGELT-NACH-ENDE-AV") },
                { "BVEGENB", new FeldSpec(121, 128, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BVEGENB", "ARBEITSENTGELT-NACH-ENDE-AV-BIS") },
                { "AVENUAG", new FeldSpec(129, 129, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVENUAG", "URLAUBSABGELTUNG-BEI-BEENDIGUNG-AV") },
                { "BVENUR", new FeldSpec(130, 137, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BVENUR", "URLAUBSDAUER-NACH-ENDE-AV") },
                { "AVENVL", new FeldSpec(138, 138, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AVENVL", "VORRUHESTANDSLEISTUNG-BEI-BEENDIGUNG-AV") },
                { "AVENVGB", new FeldSpec(139, 146, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AVENVGB", "BEGINN-VORRUHESTANDSGELD-BEI-BEENDIGUNG-AV") },
                { "AVENVG", new FeldSpec(147, 151, FeldSpec.Typ.NumerischNk, FeldSpec.Art.Mussangabe, "AVENVG", "VORRUHESTANDSGELD-BEI-BEENDIGUNG-AV") },
                { "ABFMONAT", new FeldSpec(152, 152, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Kannangabe, "ABFMONAT", "ABFINDUNG-BIS-ZU-0-KOMMA-5-MONATSENTGELTE") },
                { "ABFGEZ", new FeldSpec(153, 153, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "ABFGEZ", "WAERE-ABFINDUNG-GEZAHLT-WORDEN") }
            };
        }

        /// <summary>
        /// Builds the catalogue of error codes. Each entry names the short field it concerns and
        /// carries a message text. Nothing in this class evaluates the rules these texts describe;
        /// it only looks them up by code.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // The codes DBKE180, DBKE210 and DBKE284 refer to the short names VWIVER, SAWPRNA and
            // KABGG, which have no entry in the field table. For those codes the lookup in
            // GetFehlerInfo throws, the exception is swallowed, and the method returns null. As in
            // the field table, a duplicate code throws at type initialization.
            return new Dictionary<string, FehlerSpezifikation>
            {
                { "DBKE001", new FehlerSpezifikation("DBKE001", "KE", "Zulässig ist „DBKE“.") },
                { "DBKE910", new FehlerSpezifikation("DBKE910", "KE", "Zulässig ist nur die Datenlänge 522.") },
                { "DBKE022", new FehlerSpezifikation("DBKE022", "AVEND", "Zulässig sind logisch richtige Datumsangaben.") },
                { "DBKE024", new FehlerSpezifikation("DBKE024", "AVEND", "Das Datum darf nicht vor dem 01.01.2010 liegen.") },
                { "DBKE010", new FehlerSpezifikation("DBKE010", "AVBFR", "Zulässig ist nur „J“, „N“ oder „Z“.") },
                { "DBKE030", new FehlerSpezifikation("DBKE030", "AVBFSCHR", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE020", new FehlerSpezifikation("DBKE020", "AVBFSCHR", "Grundstellung ist unzulässig, wenn das Arbeitsverhältnis befristet ist (AVBFR = „J“ oder „Z“).") },
                { "DBKE040", new FehlerSpezifikation("DBKE040", "AVBFURSP", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE042", new FehlerSpezifikation("DBKE042", "AVBFURSP", "Wenn das Arbeitsverhältnis befristet ist (AVBFR = „J“), muss eine logisch richtige Datumsangabe enthalten sein. ") },
                { "DBKE044", new FehlerSpezifikation("DBKE044", "AVBFURSP", "Wenn das Arbeitsverhältnis unbefristet ist (AVBFR = „N“), muss das Feld Grundstellung sein.") },
                { "DBKE050", new FehlerSpezifikation("DBKE050", "AVBFABSCHL", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE052", new FehlerSpezifikation("DBKE052", "AVBFABSCHL", "Wenn das Arbeitsverhältnis befristet ist (AVBFR = „J“), muss eine logisch richtige Datumsangabe enthalten sein.") },
                { "DBKE060", new FehlerSpezifikation("DBKE060", "AVBFABVL", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE062", new FehlerSpezifikation("DBKE062", "AVBFABVL", "Wenn das Arbeitsverhältnis befristet ist (AVBFR = „J“ oder „Z“), darf eine logisch richtige Datumsangabe gesetzt sein.") },
                { "DBKE070", new FehlerSpezifikation("DBKE070", "AVBFRL", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE075", new FehlerSpezifikation("DBKE075", "AVBFRL", "Grundstellung ist unzulässig, wenn das Arbeitsverhältnis befristet ist (AVBFR = „J“).") },
                { "DBKE078", new FehlerSpezifikation("DBKE078", "AVKUEAM", "Zulässig ist nur eine logisch richtige Datumsangabe oder Grundstellung.") },
                { "DBKE080", new FehlerSpezifikation("DBKE080", "AVKUEAM", "Grundstellung ist unzulässig, wenn keine Befristung (AVBFR = “N“) vorliegt") },
                { "DBKE085", new FehlerSpezifikation("DBKE085", "AVUWFWZ", "Zulässig ist nur „J“ oder „N“.") },
                { "DBKE086", new FehlerSpezifikation("DBKE086", "AVUWFWZBEG", "Zulässig ist nur eine logisch richtige Datumsangabe oder Grundstellung.") },
                { "DBKE087", new FehlerSpezifikation("DBKE087", "AVUWFWZBEG", "Grundstellung ist unzulässig, wenn AVUWFWZ = „J“ ist.") },
                { "DBKE088", new FehlerSpezifikation("DBKE088", "AVUWFWZEND", "Zulässig ist nur eine logisch richtige Datumsangabe oder Grundstellung.") },
                { "DBKE089", new FehlerSpezifikation("DBKE089", "AVUWFWZEND", "Grundstellung ist unzulässig, wenn AVUWFWZ = „J“ ist.") },
                { "DBKE092", new FehlerSpezifikation("DBKE092", "AVLETZTRL", "Zulässig sind logisch richtige Datumsangaben.") },
                { "DBKE094", new FehlerSpezifikation("DBKE094", "AVLETZTRL", "Die Datumsangabe der letzten Entgeltabrechnung muss kleiner oder gleich dem Datum des Beschäftigungsendes sein (AVLETZTRL <= AVEND).") },
                { "DBKE102", new FehlerSpezifikation("DBKE102", "AVKUEDU", "Zulässig sind nur die Ziffern „0“ bis „6“") },
                { "DBKE104", new FehlerSpezifikation("DBKE104", "AVKUEDU", "Grundstellung ist unzulässig, wenn das Feld Entlassung / Kündigung am (AVKUEAM) ein Datum enthält.") },
                { "DBKE110", new FehlerSpezifikation("DBKE110", "AVKUESCH", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE112", new FehlerSpezifikation("DBKE112", "AVKUESCH", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH den Wert „1“ enthält (AVKUEDU = 1).") },
                { "DBKE120", new FehlerSpezifikation("DBKE120", "AVKUEBETR", "Zulässig ist nur „J“ “, „N“ oder Grundstellung.") },
                { "DBKE122", new FehlerSpezifikation("DBKE122", "AVKUEBETR", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH (AVKUEDU) den Wert „1“, „3“ oder „5“ enthält.") },
                { "DBKE130", new FehlerSpezifikation("DBKE130", "AVKUESCHUKL", "Zulässig ist nur „J“, „N“, „U“ oder Grundstellung.") },
                { "DBKE132", new FehlerSpezifikation("DBKE132", "AVKUESCHUKL", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH den Wert „1“ enthält (AVKUEDU = 1).") },
                { "DBKE142", new FehlerSpezifikation("DBKE142", "AVKUEZUST", "Zulässig sind nur die Ziffern „0“ bis „2“.") },
                { "DBKE140", new FehlerSpezifikation("DBKE140", "AVKUEZUST", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH den Wert „1“ enthält (AVKUEDU = 1).") },
                { "DBKE150", new FehlerSpezifikation("DBKE150", "AVKUEAL", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE152", new FehlerSpezifikation("DBKE152", "AVKUEAL", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH (AVKUEDU) den Wert „1“, „3“, „5“ oder „6“ enthält.") },
                { "DBKE160", new FehlerSpezifikation("DBKE160", "AVKUEALAM", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE162", new FehlerSpezifikation("DBKE162", "AVKUEALAM", "Grundstellung ist unzulässig, wenn das Feld KUENDIGUNGSANLASSENTLASSUNGSANLASS den Wert „ja“ enthält (AVKUEAL = “J“) und es kein Beamter (BEAM = “N“) ist.") },
                { "DBKE170", new FehlerSpezifikation("DBKE170", "AVAMDAT", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE172", new FehlerSpezifikation("DBKE172", "AVAMDAT", "Grundstellung ist unzulässig, wenn die Kündigung nach einer Abmahnung erfolgte (AVKUEALAM = “J“); das Feld muss eine logisch richtige Datumsangabe enthalten.") },
                { "DBKE180", new FehlerSpezifikation("DBKE180", "VWIVER", "Zulässig ist nur Grundstellung ") },
                { "DBKE190", new FehlerSpezifikation("DBKE190", "AVKUEZVB", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE192", new FehlerSpezifikation("DBKE192", "AVKUEZVB", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH (AVKUEDU) den Wert „1“ bis „5“ enthält.") },
                { "DBKE202", new FehlerSpezifikation("DBKE202", "SAW", "Zulässig sind nur die Ziffern „0“ bis „3“.") },
                { "DBKE200", new FehlerSpezifikation("DBKE200", "SAW", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH (AVKUEDU) den Wert „1“, „4“ oder „5“ enthält.") },
                { "DBKE210", new FehlerSpezifikation("DBKE210", "SAWPRNA", "Zulässig ist nur Grundstellung") },
                { "DBKE220", new FehlerSpezifikation("DBKE220", "AGKUEAM", "Zulässig ist nur eine logisch richtige Datumsangabe oder Grundstellung.") },
                { "DBKE230", new FehlerSpezifikation("DBKE230", "AGKUEZU", "Zulässig ist nur eine logisch richtige Datumsangabe oder Grundstellung.") },
                { "DBKE240", new FehlerSpezifikation("DBKE240", "KF", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE242", new FehlerSpezifikation("DBKE242", "KF", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNGAV AM (AVKUEAM) ein Datum enthält und es kein Beamter (BEAM = “N“) ist.") },
                { "DBKE252", new FehlerSpezifikation("DBKE252", "KFZE", "Zulässig sind nur die Ziffern „0“ bis „4“.") },
                { "DBKE250", new FehlerSpezifikation("DBKE250", "KFZE", "Grundstellung ist unzulässig, wenn KUENDIGUNGSFRIST (KF) gesetzt ist.") },
                { "DBKE262", new FehlerSpezifikation("DBKE262", "KFBZ", "Zulässig sind nur die Ziffern „0“ bis „5“.") },
                { "DBKE260", new FehlerSpezifikation("DBKE260", "KFBZ", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV AM (AVKUEAM) ein Datum enthält und es kein Beamter (BEAM = “N“) ist.") },
                { "DBKE264", new FehlerSpezifikation("DBKE264", "KFBZ", "Grundstellung ist unzulässig, wenn KUENDIGUNGSFRIST (KF) gesetzt ist.") },
                { "DBKE270", new FehlerSpezifikation("DBKE270", "KA", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE272", new FehlerSpezifikation("DBKE272", "KA", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH den Wert „1“ bis „5“ enthält (AVKUEDU = „1“ bis „5“) und es kein Beamter (BEAM = “N“) ist.") },
                { "DBKE280", new FehlerSpezifikation("DBKE280", "KAU", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE281", new FehlerSpezifikation("DBKE281", "KAU", "Grundstellung ist unzulässig, wenn AUSSCHLUSS DER KUENDIGUNG gleich „ja“ (KA = „J“).") },
                { "DBKE282", new FehlerSpezifikation("DBKE282", "KAUAUG", "Zulässig ist nur Grundstellung") },
                { "DBKE284", new FehlerSpezifikation("DBKE284", "KABGG", "Zulässig ist nur Grundstellung") },
                { "DBKE290", new FehlerSpezifikation("DBKE290", "OKGL", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE291", new FehlerSpezifikation("DBKE291", "OKGL", "Grundstellung ist unzulässig, wenn das Feld ENTLASSUNG-KUENDIGUNG AV DURCH den Wert „1“ bis „5“ enthält (AVKUEDU = „1“ bis „5“) und es kein Beamter (BEAM = “N“) ist.") },
                { "DBKE292", new FehlerSpezifikation("DBKE292", "OKGLFG", "Zulässig ist nur „J“, „N“ oder Grundstellung.") },
                { "DBKE293", new FehlerSpezifikation("DBKE293", "OKGLFG", "Grundstellung ist unzulässig, wenn die ORDENTLICHE KUENDIGUNG NUR GEGEN LEISTUNG ZULAESSIG ist (OKGL = “J“).") },
                { "DBKE302", new FehlerSpezifikation("DBKE302", "AVENLZ", "Zulässig sind nur Ziffern 1 bis 3 und „J“, „N“ oder „U“ und Grundstellung .") },
                { "DBKE304", new FehlerSpezifikation("DBKE304", "AVENLZG", "Zulässig ist nur Grundstellung") },
                { "DBKE310", new FehlerSpezifikation("DBKE310", "BVEGEN", "Zulässig ist nur „J“, „N“, „U“ oder Grundstellung.") },
                { "DBKE312", new FehlerSpezifikation("DBKE312", "BVEGENB", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE314", new FehlerSpezifikation("DBKE314", "BVEGENB", "Grundstellung ist unzulässig, wenn ARBEITSENTGELT NACH ENDE AV gezahlt wird (BVEGEN = “J“); es muss eine logisch richtige Datumsangabe enthalten sein.") },
                { "DBKE315", new FehlerSpezifikation("DBKE315", "BVEGENB", "Wenn das Datum nicht Grundstellung ist, muss es nach dem Ende des Arbeitsverhältnisses (AVEND) liegen.") },
                { "DBKE320", new FehlerSpezifikation("DBKE320", "AVENUAG", "Zulässig ist nur „J“, „N“, „U“ oder Grundstellung.") },
                { "DBKE324", new FehlerSpezifikation("DBKE324", "BVENUR", "Zulässig ist nur eine logisch richtige Datumsangabe oder Grundstellung.") },
                { "DBKE323", new FehlerSpezifikation("DBKE323", "BVENUR", "Grundstellung ist unzulässig, wenn eine Urlaubsabgeltung gezahlt wurde (AVENUAG = “J“).") },
                { "DBKE321", new FehlerSpezifikation("DBKE321", "BVENUR", "Das Datum muss größer sein als AVEND.") },
                { "DBKE330", new FehlerSpezifikation("DBKE330", "AVENVL", "Zulässig ist nur „J“, „N“, „U“ oder Grundstellung.") },
                { "DBKE332", new FehlerSpezifikation("DBKE332", "AVENVGB", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE334", new FehlerSpezifikation("DBKE334", "AVENVGB", "Grundstellung ist unzulässig, wenn VORRUHESTANDSLEISTUNG BEI BEENDIGUNG AV erfolgte (AVENVL = „J“); es muss eine logisch richtige Datumsangabe enthalten sein.") },
                { "DBKE340", new FehlerSpezifikation("DBKE340", "AVENVG", "Zulässig sind nur numerische Zeichen.") },
                { "DBKE342", new FehlerSpezifikation("DBKE342", "AVENVG", "Zulässig sind Ziffernfolgen von „00100“ bis „10000“ oder Grundstellung.") },
                { "DBKE341", new FehlerSpezifikation("DBKE341", "AVENVG", "Grundstellung ist unzulässig, wenn VORRUHESTANDSLEISTUNG BEI BEENDIGUNG AV erfolgte (AVENVL = „J“).") },
                { "DBKE350", new FehlerSpezifikation("DBKE350", "ABFMONAT", "Zulässig ist nur „J“ oder „N“ oder Grundstellung.") },
                { "DBKE352", new FehlerSpezifikation("DBKE352", "ABFGEZ", "Zulässig ist nur „J“, „N“ oder Grundstellung.") }
            };
        }

        /// <summary>
        /// Turns an error code into a FehlerInfo that holds the block id "DBKE", the field's long
        /// name, the message, the code and the trimmed field value read from the record. It returns
        /// null instead of throwing for an unknown code, a null code, a short name missing from the
        /// field table, or a field that lies beyond the end of the record.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            // The try covers the whole lookup, so every failure, including one raised from
            // getField, ends as a null result. Callers must therefore treat null as "no
            // description available".
            try
            {
                FehlerSpezifikation fs;
                // On a miss, TryGetValue sets fs to null, which skips the block below. A null
                // fehlerId makes TryGetValue throw ArgumentNullException, which the catch turns
                // into null.
                fehlerSpez.TryGetValue(fehlerId, out fs);
                if (fs != null)
                {
                    // The dictionary indexer throws KeyNotFoundException when the error entry
                    // names a field that the layout does not contain.
                    string feldName = fieldSpec[fs.FeldKuerzel].Langbezeichnung;
                    // Reads the field's current value through the same path the properties use,
                    // but without their logging, so a read that fails here leaves no log entry.
                    string feldwert = GetFieldByKurzBezeichnung(fs.FeldKuerzel);
                    // Example: for "DBKE022", the entry names AVEND. Its long name is
                    // "AV-DV-ENDE", and the value is characters Offset+5 to Offset+12 of the
                    // record, trimmed.
                    return new FehlerInfo("DBKE", feldName, fs.Beschreibung, fehlerId, feldwert);
                }
            }
            catch {}

            return null;
        }

        /// <summary>
        /// Cuts a field out of the record. startPos and endPos are 1-based and inclusive, relative
        /// to the start of the block. Every bounds failure raises an EveException before Substring
        /// runs.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Shifting both ends by Offset turns block-relative positions into record positions.
            int start = startPos + Offset;
            int end = endPos + Offset;
            // Rejects only negative starts.
            if (start < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            // Catches a reversed range; equal values are allowed and select a single character.
            if (start > end)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // Because the positions are inclusive and 1-based, end == Satz.Length still selects
            // the final character, so only a strictly larger end is rejected.
            if (end > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            // Substring takes a 0-based index and a length, hence start - 1 and end - start + 1.
            // Example: with Offset 10, AVEND (5 to 12) gives start 15 and end 22, which is
            // Substring(14, 8). Trim then drops surrounding whitespace, so a field filled only
            // with spaces returns an empty string.
            return Satz.Substring(start - 1, end - start + 1).Trim();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a short name that is not in the field table. The
        /// property getters below wrap any such failure.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        /// Short name KE, block positions 1 to 4. Every getter below follows this same pattern:
        /// read through GetFieldByKurzBezeichnung, and on any failure log the message with the
        /// member name in brackets and throw a new EveException that wraps the original.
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
                    // An EveException from a bounds check in getField is wrapped a second time
                    // here. Callers therefore see the bounds message as the InnerException, not as
                    // the top-level message.
                    var t = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbke.Kennung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVEND, block positions 5 to 12, eight characters returned as trimmed text
        /// with no date parsing.
        /// </summary>
        public string EndeArbeitsverhaeltnis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVEND");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'EndeArbeitsverhaeltnis'";
                    log.Error("[DatenbausteinDbke.EndeArbeitsverhaeltnis] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVBFR, a single character at block position 13. A blank position returns an
        /// empty string, not a space.
        /// </summary>
        public string Befristet
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVBFR");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'Befristet'";
                    log.Error("[DatenbausteinDbke.Befristet] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVBFSCHR, single character at block position 14.
        /// </summary>
        public string BefrArbVtrgSchriftlichAbgeschlossen
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVBFSCHR");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BefrArbVtrgSchriftlichAbgeschlossen'";
                    log.Error("[DatenbausteinDbke.BefrArbVtrgSchriftlichAbgeschlossen] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVBFURSP, block positions 15 to 22, eight characters as trimmed text.
        /// </summary>
        public string BefrArbVtrgUrspruenglichDatumBefristetZum
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVBFURSP");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BefrArbVtrgUrspruenglichDatumBefristetZum'";
                    log.Error("[DatenbausteinDbke.BefrArbVtrgUrspruenglichDatumBefristetZum] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVBFABSCHL, block positions 23 to 30, eight characters as trimmed text.
        /// </summary>
        public string BefrArbVtrgAbschlussdatum
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVBFABSCHL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BefrArbVtrgAbschlussdatum'";
                    log.Error("[DatenbausteinDbke.BefrArbVtrgAbschlussdatum] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVBFABVL, block positions 31 to 38, eight characters as trimmed text.
        /// </summary>
        public string BefrArbVtrgZuletztDatumVerlaengert
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVBFABVL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BefrArbVtrgZuletztDatumVerlaengert'";
                    log.Error("[DatenbausteinDbke.BefrArbVtrgZuletztDatumVerlaengert] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVBFRL, single character at block position 39.
        /// </summary>
        public string BefrArbVtrgMin2MonateOptionVerlaengerung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVBFRL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BefrArbVtrgMin2MonateOptionVerlaengerung'";
                    log.Error("[DatenbausteinDbke.BefrArbVtrgMin2MonateOptionVerlaengerung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEAM, block positions 40 to 47, eight characters as trimmed text.
        /// </summary>
        public string DatumKuendigung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEAM");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'DatumKuendigung'";
                    log.Error("[DatenbausteinDbke.DatumKuendigung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVUWFWZ, single character at block position 48.
        /// </summary>
        public string UnwiderruflFreistellungMitGehaltsfortzahlung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVUWFWZ");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'UnwiderruflFreistellungMitGehaltsfortzahlung'";
                    log.Error("[DatenbausteinDbke.UnwiderruflFreistellungMitGehaltsfortzahlung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVUWFWZBEG, block positions 49 to 56, eight characters as trimmed text.
        /// </summary>
        public string BeginnFreistellung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVUWFWZBEG");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BeginnFreistellung'";
                    log.Error("[DatenbausteinDbke.BeginnFreistellung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVUWFWZEND, block positions 57 to 64, eight characters. With Offset 0, a
        /// record of length 63 makes this getter throw, because end 64 &gt; 63.
        /// </summary>
        public string EndeFreistellng
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVUWFWZEND");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'EndeFreistellng'";
                    log.Error("[DatenbausteinDbke.EndeFreistellng] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVLETZTRL, block positions 65 to 70. This is only six characters, unlike the
        /// eight-character ranges of the other date-like fields.
        /// </summary>
        public string MonatLetzteVollstEntgeltAbrechnung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVLETZTRL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'MonatLetzteVollstEntgeltAbrechnung'";
                    log.Error("[DatenbausteinDbke.MonatLetzteVollstEntgeltAbrechnung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEDU, single character at block position 71, returned as a string and not
        /// converted to a number even though the layout types it as numeric.
        /// </summary>
        public string KuendigungDurch
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEDU");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungDurch'";
                    log.Error("[DatenbausteinDbke.KuendigungDurch] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUESCH, single character at block position 72.
        /// </summary>
        public string KuendigungDurchArbeitgeberSchriftlich
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUESCH");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungDurchArbeitgeberSchriftlich'";
                    log.Error("[DatenbausteinDbke.KuendigungDurchArbeitgeberSchriftlich] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEBETR, single character at block position 73.
        /// </summary>
        public string KuendigungBetriebsbedingt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEBETR");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungBetriebsbedingt'";
                    log.Error("[DatenbausteinDbke.KuendigungBetriebsbedingt] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUESCHUKL, single character at block position 74.
        /// </summary>
        public string KuendiungsSchutzKlage
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUESCHUKL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendiungsSchutzKlage'";
                    log.Error("[DatenbausteinDbke.KuendiungsSchutzKlage] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEZUST, single character at block position 75, typed numeric in the layout
        /// but returned as text.
        /// </summary>
        public string ZustellungKuendigung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEZUST");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'ZustellungKuendigung'";
                    log.Error("[DatenbausteinDbke.ZustellungKuendigung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEAL, single character at block position 76; the value is read from that
        /// field whatever the property name suggests.
        /// </summary>
        public string VertragswidrigesVerhaltenArbnehmer
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEAL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'VertragswidrigesVerhaltenArbnehmer'";
                    log.Error("[DatenbausteinDbke.VertragswidrigesVerhaltenArbnehmer] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEALAM, single character at block position 77.
        /// </summary>
        public string AbmahnungErfolgt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEALAM");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'AbmahnungErfolgt'";
                    log.Error("[DatenbausteinDbke.AbmahnungErfolgt] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVAMDAT, block positions 78 to 85, eight characters as trimmed text.
        /// </summary>
        public string DatumAbmahnung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVAMDAT");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'DatumAbmahnung'";
                    log.Error("[DatenbausteinDbke.DatumAbmahnung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVKUEZVB, single character at block position 86.
        /// </summary>
        public string ZusaetzlicheVereinbahrungen
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVKUEZVB");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'ZusaetzlicheVereinbahrungen'";
                    log.Error("[DatenbausteinDbke.ZusaetzlicheVereinbahrungen] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name SAW, single character at block position 87, typed numeric but returned as
        /// text.
        /// </summary>
        public string SozialauswahlVorgenommen
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("SAW");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'SozialauswahlVorgenommen'";
                    log.Error("[DatenbausteinDbke.SozialauswahlVorgenommen] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name SAWPRSC, block positions 88 to 90. This is the only field marked Kannangabe
        /// apart from ABFMONAT, but the getter treats it like any other field.
        /// </summary>
        public string SozialauswahlSchluesselAA
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("SAWPRSC");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'SozialauswahlSchluesselAA'";
                    log.Error("[DatenbausteinDbke.SozialauswahlSchluesselAA] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AGKUEAM, block positions 91 to 98. This getter and the next read two
        /// different eight-character ranges, so keep the pairing of property and short name when
        /// editing.
        /// </summary>
        public string KuendigungWaereAusgesprochenAmFolgendenTag
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AGKUEAM");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungWaereAusgesprochenAmFolgendenTag'";
                    log.Error("[DatenbausteinDbke.KuendigungWaereAusgesprochenAmFolgendenTag] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AGKUEZU, block positions 99 to 106, eight characters as trimmed text.
        /// </summary>
        public string KuendigungWaereAusgesprochenAm
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AGKUEZU");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungWaereAusgesprochenAm'";
                    log.Error("[DatenbausteinDbke.KuendigungWaereAusgesprochenAm] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name KF, block positions 107 to 109, three characters typed numeric and returned
        /// as text; leading zeros are kept, since only whitespace is trimmed.
        /// </summary>
        public string Kuendgungsfrist
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KF");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'Kuendgungsfrist'";
                    log.Error("[DatenbausteinDbke.Kuendgungsfrist] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name KFZE, single character at block position 110.
        /// </summary>
        public string ZeiteinheitKuendigungsfrist
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KFZE");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'ZeiteinheitKuendigungsfrist'";
                    log.Error("[DatenbausteinDbke.ZeiteinheitKuendigungsfrist] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name KFBZ, single character at block position 111.
        /// </summary>
        public string TerminierungKuendigungsfrist
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KFBZ");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'TerminierungKuendigungsfrist'";
                    log.Error("[DatenbausteinDbke.TerminierungKuendigungsfrist] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name KA, single character at block position 112.
        /// </summary>
        public string KuendigungsAusschluss
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KA");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungsAusschluss'";
                    log.Error("[DatenbausteinDbke.KuendigungsAusschluss] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name KAU, single character at block position 113.
        /// </summary>
        public string KuendigungsAusschlussUnbegrenzt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KAU");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'KuendigungsAusschlussUnbegrenzt'";
                    log.Error("[DatenbausteinDbke.KuendigungsAusschlussUnbegrenzt] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name KAUAUG, single character at block position 114.
        /// </summary>
        public string GrundAufhebungKuendigungsschutz
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KAUAUG");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'GrundAufhebungKuendigungsschutz'";
                    log.Error("[DatenbausteinDbke.GrundAufhebungKuendigungsschutz] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name OKGL, single character at block position 115.
        /// </summary>
        public string OrdentlicheKuendigungNurMitEntschaedigung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("OKGL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'OrdentlicheKuendigungNurMitEntschaedigung'";
                    log.Error("[DatenbausteinDbke.OrdentlicheKuendigungNurMitEntschaedigung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name OKGLFG, single character at block position 116.
        /// </summary>
        public string FirstgebOrdentlKuendigGegenLeistungMoeglich
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("OKGLFG");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'FirstgebOrdentlKuendigGegenLeistungMoeglich'";
                    log.Error("[DatenbausteinDbke.FirstgebOrdentlKuendigGegenLeistungMoeglich] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVENLZ, single character at block position 117.
        /// </summary>
        public string AbfindungOderAnspruchAufLeistung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVENLZ");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'AbfindungOderAnspruchAufLeistung'";
                    log.Error("[DatenbausteinDbke.AbfindungOderAnspruchAufLeistung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVENLZG, block positions 118 to 119, two characters as trimmed text.
        /// </summary>
        public string GrundUngewisseLeistungszahlung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVENLZG");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'GrundUngewisseLeistungszahlung'";
                    log.Error("[DatenbausteinDbke.GrundUngewisseLeistungszahlung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name BVEGEN, single character at block position 120.
        /// </summary>
        public string ArbeitsentgeltNachEndeArbeitsverhaeltnis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BVEGEN");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'ArbeitsentgeltNachEndeArbeitsverhaeltnis'";
                    log.Error("[DatenbausteinDbke.ArbeitsentgeltNachEndeArbeitsverhaeltnis] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name BVEGENB, block positions 121 to 128, eight characters as trimmed text.
        /// </summary>
        public string ArbeitsentgeltNachEndeArbeitsverhaeltnisBis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BVEGENB");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'ArbeitsentgeltNachEndeArbeitsverhaeltnisBis'";
                    log.Error("[DatenbausteinDbke.ArbeitsentgeltNachEndeArbeitsverhaeltnisBis] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVENUAG, single character at block position 129.
        /// </summary>
        public string UrlaubsabgeltungWegenEndeArbeitsverhaeltnis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVENUAG");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'UrlaubsabgeltungWegenEndeArbeitsverhaeltnis'";
                    log.Error("[DatenbausteinDbke.UrlaubsabgeltungWegenEndeArbeitsverhaeltnis] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name BVENUR, block positions 130 to 137, eight characters as trimmed text.
        /// </summary>
        public string UrlaubsdauerNachArbeitsverhaeltnis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BVENUR");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'UrlaubsdauerNachArbeitsverhaeltnis'";
                    log.Error("[DatenbausteinDbke.UrlaubsdauerNachArbeitsverhaeltnis] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVENVL, single character at block position 138.
        /// </summary>
        public string VorruhestandsleistungErfolgt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVENVL");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'VorruhestandsleistungErfolgt'";
                    log.Error("[DatenbausteinDbke.VorruhestandsleistungErfolgt] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVENVGB, block positions 139 to 146, eight characters as trimmed text.
        /// </summary>
        public string BeginnVorruhestandsleistung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVENVGB");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'BeginnVorruhestandsleistung'";
                    log.Error("[DatenbausteinDbke.BeginnVorruhestandsleistung] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name AVENVG, block positions 147 to 151, five characters. The layout types it
        /// NumerischNk, but the raw digits are returned with no decimal point inserted.
        /// </summary>
        public string Vorruhestandsgeld
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("AVENVG");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'Vorruhestandsgeld'";
                    log.Error("[DatenbausteinDbke.Vorruhestandsgeld] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name ABFMONAT, single character at block position 152.
        /// </summary>
        public string AbfindungKleinerAlsHalbesMonatsentgelt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ABFMONAT");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'AbfindungKleinerAlsHalbesMonatsentgelt'";
                    log.Error("[DatenbausteinDbke.AbfindungKleinerAlsHalbesMonatsentgelt] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// Short name ABFGEZ, single character at block position 153, the last position of the
        /// block. This read therefore needs Satz.Length of at least Offset + 153.
        /// </summary>
        public string AbfindungAuchBeiKuendigungDurchAg
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ABFGEZ");
                }
                catch (Exception e)
                {
                    var t = "Fehler beim Zugriff auf 'AbfindungAuchBeiKuendigungDurchAg'";
                    log.Error("[DatenbausteinDbke.AbfindungAuchBeiKuendigungDurchAg] " + t, e);
                    throw new EveException(t, e);
                }
            }
        }

        /// <summary>
        /// The record this block belongs to. The constructor rejects null, and the private setter
        /// keeps it fixed afterwards. All field reads go through its Satz property.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
