/*
 * Reads the fixed-width data block whose fields are listed below out of a record string held by an
 * owner object, and exposes each field as a trimmed string property. Two static tables drive
 * everything: one maps field short codes to 1-based, inclusive start and end positions, and the
 * other maps error ids to a field short code and a description text. Every property passes its
 * short code to GetFieldByKurzBezeichnung, which looks up the positions and hands them to
 * getField; getField shifts them by Offset and cuts the text out of the owner's Satz.
 * GetFehlerInfo joins both tables, turning an error id into a FehlerInfo that carries the field's
 * long name, the rule text and the field's current value. The constructor only checks that an
 * owner with a non-blank record is present; positions are checked against the record length on
 * each read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using static Eve.MeldeDaten.Archivdruck.FeldSpec;
using static Eve.MeldeDaten.Archivdruck.FehlerSpezifikation;

namespace Eve.MeldeDaten.Archivdruck {
    using Exception = System.Exception;
    /// <summary>
    /// An instance holds only Owner and Offset; every field read goes back to Owner.Satz, so
    /// nothing is parsed or cached at construction.
    /// </summary>
    public class DatenbausteinDben : IDatenbaustein {
        /// <summary>
        /// Per-type logger in the EveMain repository; only the property getters' catch blocks write
        /// to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static fields are initialized in textual order when the type is first used, and all
        /// instances share these two tables. The keys are the short codes that the properties pass
        /// in and that the error specifications name as FeldKuerzel. If a property asked for a key
        /// that is not here, the indexer's KeyNotFoundException would surface through that getter
        /// as an EveException.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Keyed by error id. Every FeldKuerzel named in this table is also a key of fieldSpec, so
        /// for any id found here the field lookup in GetFehlerInfo succeeds.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// The owner supplies the record text; offset is added to every field position, so the same
        /// layout can be read from a block that starts anywhere inside a longer record.
        /// </summary>
        public DatenbausteinDben(IDatensatz owner, int offset) {
            Owner = owner;
            Offset = offset;
            // This check has to run before Satz is read, because Satz dereferences Owner; a null
            // owner therefore fails here with ArgumentNullException rather than a
            // NullReferenceException on the next check.
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }
            // Rejects a null, empty or whitespace-only record. The length is not compared with
            // Offset plus the 238 positions of the layout, so a short record gets through here and
            // only fails when a field beyond its end is read.
            if (String.IsNullOrWhiteSpace(Satz)) {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// Read through Owner on every access instead of being copied, so all field reads see the
        /// owner's current Satz.
        /// </summary>
        private String Satz { get { return Owner.Satz; } }

        /// <summary>
        /// Added to each table position in getField; with Offset 0, KE covers characters 1 to 4 of
        /// Satz. The private setter keeps it fixed after construction.
        /// </summary>
        public Int32 Offset { get; private set; }

        /// <summary>
        /// Builds the layout table. Positions are 1-based and inclusive, and the entries cover 1 to
        /// 238 without gaps or overlaps; a field's width is end minus start plus one, for example
        /// AVBEG 5..12 is 8 characters and STBREGLF 40..49 is 10. Each one-character field whose
        /// code starts with V sits directly in front of the amount it belongs to, such as VSTBREGLF
        /// at 39 before STBREGLF at 40. The SV gross fields and the insurance deduction fields from
        /// KVLF to PVE have no such field.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications() {
            // A new dictionary is built on each call, and the static initializer is the only
            // caller. A duplicate key in this initializer would throw ArgumentException during
            // type initialization and make the whole type unusable; the keys here are distinct.
            return new Dictionary<string, FeldSpec>()
            {
                { "KE", new FeldSpec(1, 4, Typ.AlphaNumerisch, Art.Mussangabe, "KE", "KENNUNG") },
                { "AVBEG", new FeldSpec(5, 12, Typ.Numerisch, Art.Mussangabe, "AVBEG", "BEGINNAV-DV") },
                { "STKL", new FeldSpec(13, 13, Typ.Numerisch, Art.Mussangabe, "STKL", "STEUERKLASSE") },
                { "FKT", new FeldSpec(14, 17, Typ.NumerischNk, Art.Mussangabe, "FKT", "FAKTOR") },
                { "KINDFRB", new FeldSpec(18, 20, Typ.NumerischNk, Art.Mussangabe, "KINDFRB", "KINDERFREIBETRAG") },
                { "TTSC", new FeldSpec(21, 29, Typ.AlphaNumerisch, Art.MussangabeUnterBedingungen, "TTSC", "TAETIGKEITSSC") },
                { "KENNZRK", new FeldSpec(30, 30, Typ.AlphaNumerisch, Art.Mussangabe, "KENNZRK", "KENNZRECHTSKREIS") },
                { "BYGR", new FeldSpec(31, 34, Typ.Numerisch, Art.Mussangabe, "BYGR", "BEITRAGSGRUPPE") },
                { "AZWOECH", new FeldSpec(35, 38, Typ.NumerischNk, Art.Mussangabe, "AZWOECH", "ARBEITSZEIT-WOECHENTLICH") },
                { "VSTBREGLF", new FeldSpec(39, 39, Typ.AlphaNumerisch, Art.Mussangabe, "VSTBREGLF", "VORZEICHEN-SUMME-STEUERBRUTTO-LFD") },
                { "STBREGLF", new FeldSpec(40, 49, Typ.NumerischNk, Art.Mussangabe, "STBREGLF", "SUMME-STEUERBRUTTO-LFD") },
                { "VSTBREGSO", new FeldSpec(50, 50, Typ.AlphaNumerisch, Art.Mussangabe, "VSTBREGSO", "VORZEICHEN-SUMME-STEUERBRUTTO-SONST") },
                { "STBREGSO", new FeldSpec(51, 60, Typ.NumerischNk, Art.Mussangabe, "STBREGSO", "SUMME-STEUERBRUTTO-SONST") },
                { "SVBREGLF", new FeldSpec(61, 70, Typ.NumerischNk, Art.Mussangabe, "SVBREGLF", "SUMME-SVBRUTTO-LFD") },
                { "SVBREGE", new FeldSpec(71, 80, Typ.NumerischNk, Art.Mussangabe, "SVBREGE", "SUMME-SVBRUTTO-EINMAL") },
                { "VGSBREG", new FeldSpec(81, 81, Typ.AlphaNumerisch, Art.Mussangabe, "VGSBREG", "VORZEICHEN-GESAMTBRUTTOENTGELT") },
                { "GSBREG", new FeldSpec(82, 91, Typ.NumerischNk, Art.Mussangabe, "GSBREG", "GESAMTBRUTTOENTGELT") },
                { "KVLF", new FeldSpec(92, 101, Typ.NumerischNk, Art.Mussangabe, "KVLF", "ABZUEGE-SV-KV-LFD") },
                { "KVE", new FeldSpec(102, 111, Typ.NumerischNk, Art.Mussangabe, "KVE", "ABZUEGE-SV-KV-EINMAL") },
                { "RVLF", new FeldSpec(112, 121, Typ.NumerischNk, Art.Mussangabe, "RVLF", "RV-LFD") },
                { "RVE", new FeldSpec(122, 131, Typ.NumerischNk, Art.Mussangabe, "RVE", "RV-EINMAL") },
                { "AVLF", new FeldSpec(132, 141, Typ.NumerischNk, Art.Mussangabe, "AVLF", "ALV-LFD") },
                { "AVE", new FeldSpec(142, 151, Typ.NumerischNk, Art.Mussangabe, "AVE", "ALV-EINMAL") },
                { "PVLF", new FeldSpec(152, 161, Typ.NumerischNk, Art.Mussangabe, "PVLF", "ABZUEGE-SV-PV-LFD") },
                { "PVE", new FeldSpec(162, 171, Typ.NumerischNk, Art.Mussangabe, "PVE", "ABZUEGE-SV-PV-EINMAL") },
                { "VLSTLF", new FeldSpec(172, 172, Typ.AlphaNumerisch, Art.Mussangabe, "VLSTLF", "VORZEICHEN-LOHNSTEUER-LFD") },
                { "LSTLF", new FeldSpec(173, 182, Typ.NumerischNk, Art.Mussangabe, "LSTLF", "LOHNSTEUER-LFD") },
                { "VLSTSOB", new FeldSpec(183, 183, Typ.AlphaNumerisch, Art.Mussangabe, "VLSTSOB", "VORZEICHEN-LOHNSTEUER-SONSTIGER-BEZUG") },
                { "LSTSOB", new FeldSpec(184, 193, Typ.NumerischNk, Art.Mussangabe, "LSTSOB", "LOHNSTEUER-SONSTIGER-BEZUG-LSTSOB") },
                { "VSOLILF", new FeldSpec(194, 194, Typ.AlphaNumerisch, Art.Mussangabe, "VSOLILF", "VORZEICHEN-SOLIDARITAETSZUSCHLAG-LFD") },
                { "SOLILF", new FeldSpec(195, 204, Typ.NumerischNk, Art.Mussangabe, "SOLILF", "SOLIDARITAETSZUSCHLAG-LFD") },
                { "VSOLISOB", new FeldSpec(205, 205, Typ.AlphaNumerisch, Art.Mussangabe, "VSOLISOB", "VORZEICHEN-SOLIDARITAETSZUSCHLAG-SONSTIGER-BEZUG") },
                { "SOLISOB", new FeldSpec(206, 215, Typ.NumerischNk, Art.Mussangabe, "SOLISOB", "SOLIDARITAETSZUSCHLAG-SONSTIGER-BEZUG") },
                { "VKISTLF", new FeldSpec(216, 216, Typ.AlphaNumerisch, Art.Mussangabe, "VKISTLF", "VORZEICHEN-KIRCHENSTEUER-LFD") },
                { "KISTLF", new FeldSpec(217, 226, Typ.NumerischNk, Art.Mussangabe, "KISTLF", "KIRCHENSTEUER-LFD") },
                { "VKISTSOB", new FeldSpec(227, 227, Typ.AlphaNumerisch, Art.Mussangabe, "VKISTSOB", "VORZEICHEN-KIRCHENSTEUER-SONSTIGER-BEZUG") },
                { "KISTSOB", new FeldSpec(228, 237, Typ.NumerischNk, Art.Mussangabe, "KISTSOB", "KIRCHENSTEUER-SONSTIGER-BEZUG") },
                { "STAPAG", new FeldSpec(238, 238, Typ.AlphaNumerisch, Art.Mussangabe, "STAPAG", "STEUERABZUGSPFLICHT-DURCH-ARBEITGEBER") }
            };
        }

        /// <summary>
        /// Builds the error table. It holds only ids, field codes and texts and evaluates none of
        /// the rules it describes; producing an id is left to the caller, and this class only turns
        /// an id back into text and a field value. One field can have several ids, for example BYGR
        /// has DBEN048 and DBEN050 to DBEN060.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation() {
            // Entry order has no effect on lookup; the constructor call repeats the key as its
            // first argument, so a key and its id should be kept identical when editing.
            return new Dictionary<string, FehlerSpezifikation>()
            {
                { "DBEN001", new FehlerSpezifikation("DBEN001", "KE", "Zulässig ist „DBEN“.") },
                { "DBEN004", new FehlerSpezifikation("DBEN004", "KE", "Zulässig sind im Feld VFMM im VOSZ nur die Werte „AGELE“ oder „ZSELE“.") },
                { "DBEN910", new FehlerSpezifikation("DBEN910", "KE", "Zulässig ist nur die Datenlänge 238.") },
                { "DBEN010", new FehlerSpezifikation("DBEN010", "AVBEG", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN012", new FehlerSpezifikation("DBEN012", "AVBEG", "Zulässig sind logisch richtige Datumsangaben.") },
                { "DBEN013", new FehlerSpezifikation("DBEN013", "AVBEG", "Monat (jhjjmm) darf nicht mehr als einen Monat in der Zukunft liegen") },
                { "DBEN014", new FehlerSpezifikation("DBEN014", "AVBEG", "Monat (jhjjmm) darf nicht mehr als hundert Jahre in der Vergangenheit liegen") },
                { "DBEN020", new FehlerSpezifikation("DBEN020", "STKL", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN022", new FehlerSpezifikation("DBEN022", "STKL", "Zulässig sind die Ziffern „0“ bis „6“.") },
                { "DBEN025", new FehlerSpezifikation("DBEN025", "FKT", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN028", new FehlerSpezifikation("DBEN028", "FKT", "Bei Angabe eines Faktors (FKT > 0) ist nur die Steuerklasse IV zulässig (STKL = 4).") },
                { "DBEN030", new FehlerSpezifikation("DBEN030", "KINDFRB", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN032", new FehlerSpezifikation("DBEN032", "KINDFRB", "Zulässig ist in der letzten Stelle „0“ oder „5“.") },
                { "DBEN044", new FehlerSpezifikation("DBEN044", "TTSC", "Grundstellung ist unzlässig, wenn kein Beamter (BEAM = „N“).") },
                { "DBEN042", new FehlerSpezifikation("DBEN042", "TTSC", "Der Tätigkeitsschlüssel ist immer fünfstellig.") },
                { "DBEN040", new FehlerSpezifikation("DBEN040", "TTSC", "Außer der Grundstellung sind nur die Tätigkeitsschlüssel der Anlage 5 des gemeinsamen Rundschreibens DEÜV zulässig.") },
                { "DBEN045", new FehlerSpezifikation("DBEN045", "KENNZRK", "Zulässig ist nur „W“ oder „O“.") },
                { "DBEN048", new FehlerSpezifikation("DBEN048", "BYGR", "Wenn Beamter (BEAM = „J“) oder Personengruppe „190“ (PERSGR im MVDS = 190), dann ist nur Grundstellung zulässig.") },
                { "DBEN050", new FehlerSpezifikation("DBEN050", "BYGR", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN051", new FehlerSpezifikation("DBEN051", "BYGR", "Zulässig sind die Beitragsgruppen nach der Anlage „Schlüsselzahlen für Beitragsgruppen in den Meldungen nach der DEÜV“ (Anlage 1 des gemeinsamen Rundschreibens DEÜV) sowie der Wert „9“ in jeder Stelle.") },
                { "DBEN052", new FehlerSpezifikation("DBEN052", "BYGR", "Bei Meldungen ungleich Stornierungen (KENNZST = „N“) und mit den Personengruppen 1xx sind nur die in der Anlage 16 des gemeinsamen Rundschreibens DEÜV angegebenen Beitragsgruppen zulässig.") },
                { "DBEN054", new FehlerSpezifikation("DBEN054", "BYGR", "Die BYGR (RV) = „2“, „4“ oder „6“ ist unzulässig.") },
                { "DBEN055", new FehlerSpezifikation("DBEN055", "BYGR", "Bei Meldungen für kurzfristig Beschäftigte (PERSGR im MVDS = „110“) ist nur die BYGR = „0000“ zulässig.") },
                { "DBEN056", new FehlerSpezifikation("DBEN056", "BYGR", "Die BYGR (RV) = „5“ ist nur bei Meldungen für geringfügig Beschäftigte (PERSGR im MVDS = 109) zulässig.") },
                { "DBEN057", new FehlerSpezifikation("DBEN057", "BYGR", "Bei Meldungen für Bezieher von Vorruhestandsgeld (PERSGR im MVDS = 108) sind nur folgende BYGR zulässig: [1.] BYGR (KV) = „0“, „3“, „4“ oder „9“ [2.] BYGR (RV) = „0“, „1“ oder „9“ [3.] BYGR (ALV) = „0“ oder „9“ [4.] BYGR (PV) = „0“, „1“, „2“ oder „9“.") },
                { "DBEN058", new FehlerSpezifikation("DBEN058", "BYGR", "Bei Meldungen für geringfügig Beschäftigte (PERSGR im MVDS = 109) ist als BYGR (ALV) nur „0“, „1“ oder „2“ zulässig.") },
                { "DBEN059", new FehlerSpezifikation("DBEN059", "BYGR", "Bei Meldungen für Bezieher von Ausgleichsgeld nach dem FELEG (PERSGR im MVDS = 116) sind nur folgende BYGR zulässig: [1.] - BYGR (KV) = „0“ oder „3“ [2.] - BYGR (RV) = „0“, „1“ oder „9“ [3.] - BYGR (ALV) = „0“ oder „9“ [4.] - BYGR (PV) = „0“, „1“, „2“ oder „9“.") },
                { "DBEN060", new FehlerSpezifikation("DBEN060", "BYGR", "Bei Meldungen für Beschäftigte, für die nur der Arbeitgeberanteil zur Rentenversicherung zu zahlen ist (PERSGR im MVDS = 119), ist nur die BYGR (RV) = „3“ oder „9“ zulässig.") },
                { "DBEN070", new FehlerSpezifikation("DBEN070", "AZWOECH", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN074", new FehlerSpezifikation("DBEN074", "VSTBREGLF", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN075", new FehlerSpezifikation("DBEN075", "STBREGLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN079", new FehlerSpezifikation("DBEN079", "VSTBREGSO", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN080", new FehlerSpezifikation("DBEN080", "STBREGSO", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN090", new FehlerSpezifikation("DBEN090", "SVBREGLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN092", new FehlerSpezifikation("DBEN092", "SVBREGLF", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN094", new FehlerSpezifikation("DBEN094", "SVBREGLF", "Die Prüfung der Beitragsbemessungsgrenze für die alten bzw. neuen Bundesländer  erfolgt unter Berücksichtigung des Kennzeichens Betriebsstätte Rechtskreis (KENNZRK). Bei KENNZRK = „W“ sind die Werte der alten Bundesländer zugrunde zu legen, bei KENNZRK = „O“ die Werte der neuen Bundesländer. Es gelten die Beitragsbemessungsgrenzen der Allgemeinen Rentenversicherung. Die Prüfung erfolgt nach folgender Formel: (Wert x Tage aus Zeitraum) / 360, wobei Wert die jährliche Beitragsbemessungsgrenze bedeutet. Für die Tage aus Zeitraum Meldemonatbeginn (MONATBEG im MVDS) bis Meldemonatende (MONATEND im MVDS) werden volle Monate mit 30 Tagen berücksichtigt. Das Ergebnis wird auf volle EUR aufgerundet. Die Prüfung der Beitragsbemessungsgrenze erfolgt unter Berücksichtigung des Zuschlags zur Beitragsbemessungsgrenze (siehe 2.2.3 des gemeinsamen Rundschreibens DEÜV). Die Beitragsbemessungsgrenze darf nicht überschritten werden.") },
                { "DBEN100", new FehlerSpezifikation("DBEN100", "SVBREGE", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN102", new FehlerSpezifikation("DBEN102", "SVBREGE", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN109", new FehlerSpezifikation("DBEN109", "VGSBREG", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN110", new FehlerSpezifikation("DBEN110", "GSBREG", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN130", new FehlerSpezifikation("DBEN130", "KVLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN132", new FehlerSpezifikation("DBEN132", "KVLF", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN134", new FehlerSpezifikation("DBEN134", "KVLF", "Wenn BYGR (KV) = „0“ oder „9“, dann ist nur die Grundstellung zulässig.") },
                { "DBEN140", new FehlerSpezifikation("DBEN140", "KVE", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN142", new FehlerSpezifikation("DBEN142", "KVE", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN150", new FehlerSpezifikation("DBEN150", "RVLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN152", new FehlerSpezifikation("DBEN152", "RVLF", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN160", new FehlerSpezifikation("DBEN160", "RVE", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN162", new FehlerSpezifikation("DBEN162", "RVE", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN170", new FehlerSpezifikation("DBEN170", "AVLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN172", new FehlerSpezifikation("DBEN172", "AVLF", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN174", new FehlerSpezifikation("DBEN174", "AVLF", "Wenn BYGR (ALV) = „0“, dann ist nur die Grundstellung zulässig.") },
                { "DBEN180", new FehlerSpezifikation("DBEN180", "AVE", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN182", new FehlerSpezifikation("DBEN182", "AVE", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN190", new FehlerSpezifikation("DBEN190", "PVLF", "ulässig sind nur numerische Zeichen.") },
                { "DBEN192", new FehlerSpezifikation("DBEN192", "PVLF", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN193", new FehlerSpezifikation("DBEN193", "PVLF", "Wenn BYGR (PV) = „0“, dann ist nur die Grundstellung zulässig.") },
                { "DBEN194", new FehlerSpezifikation("DBEN194", "PVE", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN196", new FehlerSpezifikation("DBEN196", "PVE", "Wenn Beamter (BEAM = “J“), ist nur Grundstellung zulässig.") },
                { "DBEN199", new FehlerSpezifikation("DBEN199", "VLSTLF", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN200", new FehlerSpezifikation("DBEN200", "LSTLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN209", new FehlerSpezifikation("DBEN209", "VLSTSOB", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN210", new FehlerSpezifikation("DBEN210", "LSTSOB", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN219", new FehlerSpezifikation("DBEN219", "VSOLILF", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN220", new FehlerSpezifikation("DBEN220", "SOLILF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN229", new FehlerSpezifikation("DBEN229", "VSOLISOB", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN230", new FehlerSpezifikation("DBEN230", "SOLISOB", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN239", new FehlerSpezifikation("DBEN239", "VKISTLF", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN240", new FehlerSpezifikation("DBEN240", "KISTLF", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN249", new FehlerSpezifikation("DBEN249", "VKISTSOB", "Zulässig sind nur die Zeichen „+“, „-“ oder Grundstellung.") },
                { "DBEN250", new FehlerSpezifikation("DBEN250", "KISTSOB", "Zulässig sind nur numerische Zeichen.") },
                { "DBEN260", new FehlerSpezifikation("DBEN260", "STAPAG", "Zulässig ist nur „J“ oder „N“.") }
            };
        }

        /// <summary>
        /// Turns an error id into a FehlerInfo, or returns null. Example: "DBEN022" finds the spec
        /// for field "STKL", takes the Langbezeichnung of the STKL layout entry, reads the trimmed
        /// one-character value at position Offset + 13 and passes the spec's Beschreibung and the
        /// id along with it. Unknown ids, a null id and a field that cannot be read all produce
        /// null.
        /// </summary>
        public FehlerInfo GetFehlerInfo(String fehlerId) {
            // The empty catch swallows every exception, so callers cannot tell an unknown id from
            // a record too short to read the field; both give null, and unlike the property
            // getters nothing is logged.
            try {

                FehlerSpezifikation spez;
                // TryGetValue leaves spez null for an id that is not in the table, which falls
                // through to the null return. A null id makes it throw ArgumentNullException,
                // which the catch turns into null.
                fehlerSpez.TryGetValue(fehlerId, out spez);
                if(spez != null) {
                    // Indexes fieldSpec directly; this cannot miss for ids in the table because
                    // every FeldKuerzel there is a layout key.
                    String feldname = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    // The value shown with the error is read from the record as it is now,
                    // trimmed, so a blank field comes back as an empty string rather than spaces.
                    String feldwert = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    // The literal "DBEN" is passed as the first argument for every error this
                    // class reports, matching the prefix of all its ids.
                    return new FehlerInfo("DBEN", feldname, spez.Beschreibung, fehlerId, feldwert);
                }
            } catch { }
            return null;
        }

        /// <summary>
        /// Cuts one field out of Satz using 1-based, inclusive positions relative to Offset.
        /// Example: Offset 10 and FKT 14..17 give absolute positions 24..27 and Substring(23, 4).
        /// Every failure throws EveException with a German message, which the property getters then
        /// wrap again.
        /// </summary>
        private String getField(Int32 startPos, Int32 endPos) {
            // Both ends are shifted by the same Offset, so the field width stays end minus start
            // plus one.
            Int32 absoluteStart = startPos + Offset;
            Int32 absoluteEnd = endPos + Offset;
            if (absoluteStart < 0) {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (absoluteStart > absoluteEnd) {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // An end equal to Satz.Length is allowed, because the last character read is at index
            // absoluteEnd - 1; with Offset 0 and a record of exactly 238 characters, STAPAG at 238
            // is still readable.
            if (absoluteEnd > Satz.Length) {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // The start index is absoluteStart - 1 because positions count from 1. Trim strips
            // leading and trailing whitespace, so padded text comes back shortened and an
            // all-blank field comes back as an empty string.
            return Satz.Substring(absoluteStart - 1, absoluteEnd - absoluteStart + 1).Trim();
        }

        /// <summary>
        /// Shared path for all properties and for GetFehlerInfo. An unknown code throws
        /// KeyNotFoundException from the indexer, and nothing here catches it, so each caller
        /// decides how failures surface.
        /// </summary>
        private String GetFieldByKurzBezeichnung(String kurzBezeichnung) {
            FeldSpec spez = fieldSpec[kurzBezeichnung];
            return getField(spez.StartPos, spez.EndPos);
        }

        /// <summary>
        /// Each property below follows the same pattern: read one field by its short code, and on
        /// any failure log and throw a new EveException with the original as InnerException. Values
        /// are returned as the trimmed raw text of the field.
        /// </summary>
        public String Kennung {
            get {
                try {
                    // KE occupies positions 1..4 and is the only field that DBEN001, DBEN004 and
                    // DBEN910 refer to.
                    return GetFieldByKurzBezeichnung("KE");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'Kennung'";
                    // Logged at Error level before the throw, so every failed read leaves a log
                    // entry even if the caller then handles the exception.
                    log.Error("[DatenbausteinDben.Kennung] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// AVBEG, positions 5..12, eight characters; returned as text, not parsed as a date.
        /// </summary>
        public String BeginArbeitsDienstVerhaeltnis {
            get {
                try {
                    return GetFieldByKurzBezeichnung("AVBEG");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'BeginArbeitsDienstVerhaeltnis'";
                    log.Error("[DatenbausteinDben.BeginArbeitsDienstVerhaeltnis] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// STKL is a single character at position 13, so the result is one character or empty.
        /// </summary>
        public String Steuerklasse {
            get {
                try {
                    return GetFieldByKurzBezeichnung("STKL");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'Steuerklasse'";
                    log.Error("[DatenbausteinDben.Steuerklasse] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// FKT, positions 14..17. The table types it NumerischNk, but no number conversion happens
        /// here; the four characters come back as written.
        /// </summary>
        public String FaktorSteuerberechnung {
            get {
                try {
                    return GetFieldByKurzBezeichnung("FKT");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'FaktorSteuerberechnung'";
                    log.Error("[DatenbausteinDben.FaktorSteuerberechnung] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// KINDFRB, positions 18..20, three characters of raw text.
        /// </summary>
        public String KinderfreiBetrag {
            get {
                try {
                    return GetFieldByKurzBezeichnung("KINDFRB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'KinderfreiBetrag'";
                    log.Error("[DatenbausteinDben.KinderfreiBetrag] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// TTSC, positions 21..29, is the only field marked MussangabeUnterBedingungen, so an empty
        /// string after Trim is a value a caller should expect here.
        /// </summary>
        public String AngabenTaetigkeit {
            get {
                try {
                    return GetFieldByKurzBezeichnung("TTSC");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AngabenTaetigkeit'";
                    log.Error("[DatenbausteinDben.AngabenTaetigkeit] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// KENNZRK, single character at position 30.
        /// </summary>
        public String KennzeichenBetriebRechtskreis {
            get {
                try {
                    return GetFieldByKurzBezeichnung("KENNZRK");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'KennzeichenBetriebRechtskreis'";
                    log.Error("[DatenbausteinDben.KennzeichenBetriebRechtskreis] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// BYGR, positions 31..34; the four characters are returned together, and splitting them
        /// into single positions is left to the caller.
        /// </summary>
        public String BeitragsGruppenSchluesselAnlage1 {
            get {
                try {
                    return GetFieldByKurzBezeichnung("BYGR");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'BeitragsGruppenSchluesselAnlage1'";
                    log.Error("[DatenbausteinDben.BeitragsGruppenSchluesselAnlage1] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// AZWOECH, positions 35..38, raw text with no conversion.
        /// </summary>
        public String ArbeitszeitWoechentlich {
            get {
                try {
                    return GetFieldByKurzBezeichnung("AZWOECH");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'ArbeitszeitWoechentlich'";
                    log.Error("[DatenbausteinDben.ArbeitszeitWoechentlich] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VSTBREGLF, position 39, holds only the sign for the amount at 40..49; a blank sign trims
        /// to an empty string, and combining sign and amount is up to the caller.
        /// </summary>
        public String VorzeichenSteuerpfltBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VSTBREGLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenSteuerpfltBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.VorzeichenSteuerpfltBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// STBREGLF, positions 40..49, the unsigned ten-character amount that goes with the sign
        /// field at 39.
        /// </summary>
        public String SteuerpfltBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("STBREGLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'SteuerpfltBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.SteuerpfltBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VSTBREGSO, position 50, the sign for the amount read by
        /// SonstigesSteuerpfltBruttoEntgelt.
        /// </summary>
        public String VorzeichenSonstigesSteuerpfltBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VSTBREGSO");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenSonstigesSteuerpfltBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.VorzeichenSonstigesSteuerpfltBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// STBREGSO, positions 51..60, ten characters returned unsigned.
        /// </summary>
        public String SonstigesSteuerpfltBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("STBREGSO");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'SonstigesSteuerpfltBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.SonstigesSteuerpfltBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// SVBREGLF, positions 61..70; unlike the tax amounts it has no sign field in the layout.
        /// </summary>
        public String lfdSvBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("SVBREGLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'lfdSvBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.lfdSvBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// SVBREGE, positions 71..80, also without a sign field.
        /// </summary>
        public String einmaligLfdSvBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("SVBREGE");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'einmaligLfdSvBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.einmaligLfdSvBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VGSBREG, position 81, the sign for GSBREG at 82..91.
        /// </summary>
        public String VorzeichenGesamtBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VGSBREG");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenGesamtBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.VorzeichenGesamtBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// GSBREG, positions 82..91, ten characters.
        /// </summary>
        public String GesamtBruttoEntgelt {
            get {
                try {
                    return GetFieldByKurzBezeichnung("GSBREG");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'GesamtBruttoEntgelt'";
                    log.Error("[DatenbausteinDben.GesamtBruttoEntgelt] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// KVLF, positions 92..101; like the other deduction fields up to PVE it has no sign field.
        /// </summary>
        public String AbzuegeSvPfltVersichertenLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("KVLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertenLfd'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertenLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// KVE, positions 102..111.
        /// </summary>
        public String AbzuegeSvPfltVersichertenEinmlg {
            get {
                try {
                    return GetFieldByKurzBezeichnung("KVE");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertenEinmlg'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertenEinmlg] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// RVLF, positions 112..121.
        /// </summary>
        public String AbzuegeSvPfltVersichertenBerufstdVersorgEinrLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("RVLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertenBerufstdVersorgEinrLfd'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertenBerufstdVersorgEinrLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// RVE, positions 122..131.
        /// </summary>
        public String AbzuegeSvPfltVersichertenBerufstdVersorgEinrEinmlg {
            get {
                try {
                    return GetFieldByKurzBezeichnung("RVE");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertenBerufstdVersorgEinrEinmlg'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertenBerufstdVersorgEinrEinmlg] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// AVLF, positions 132..141.
        /// </summary>
        public String AbzuegeSvPfltVersichertenAlvLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("AVLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertenAlvLfd'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertenAlvLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// AVE, positions 142..151.
        /// </summary>
        public String AbzuegeSvPfltVersicherteAlvEinmlg {
            get {
                try {
                    return GetFieldByKurzBezeichnung("AVE");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersicherteAlvEinmlg'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersicherteAlvEinmlg] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// PVLF, positions 152..161.
        /// </summary>
        public String AbzuegeSvPfltVersichertePvLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("PVLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertePvLfd'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertePvLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// PVE, positions 162..171, the last field before the signed tax amounts that start at 172.
        /// </summary>
        public String AbzuegeSvPfltVersichertePvEinmlg {
            get {
                try {
                    return GetFieldByKurzBezeichnung("PVE");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'AbzuegeSvPfltVersichertePvEinmlg'";
                    log.Error("[DatenbausteinDben.AbzuegeSvPfltVersichertePvEinmlg] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VLSTLF, position 172, the sign for LohnsteuerLfd.
        /// </summary>
        public String VorzeichenLohnsteuerLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VLSTLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenLohnsteuerLfd'";
                    log.Error("[DatenbausteinDben.VorzeichenLohnsteuerLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// LSTLF, positions 173..182.
        /// </summary>
        public String LohnsteuerLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("LSTLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'LohnsteuerLfd'";
                    log.Error("[DatenbausteinDben.LohnsteuerLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VLSTSOB, position 183, the sign for LohnsteuerSonstigerBezug.
        /// </summary>
        public String VorzeichenLohnsteuerSonstigerBezug {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VLSTSOB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenLohnsteuerSonstigerBezug'";
                    log.Error("[DatenbausteinDben.VorzeichenLohnsteuerSonstigerBezug] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// LSTSOB, positions 184..193.
        /// </summary>
        public String LohnsteuerSonstigerBezug {
            get {
                try {
                    return GetFieldByKurzBezeichnung("LSTSOB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'LohnsteuerSonstigerBezug'";
                    log.Error("[DatenbausteinDben.LohnsteuerSonstigerBezug] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VSOLILF, position 194, the sign for SoliLfd.
        /// </summary>
        public String VorzeichenSoliLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VSOLILF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenSoliLfd'";
                    log.Error("[DatenbausteinDben.VorzeichenSoliLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// SOLILF, positions 195..204.
        /// </summary>
        public String SoliLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("SOLILF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'SoliLfd'";
                    log.Error("[DatenbausteinDben.SoliLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VSOLISOB, position 205, the sign for SoliSonstigerBezug.
        /// </summary>
        public String VorzeichenSoliSonstigerBezug {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VSOLISOB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenSoliSonstigerBezug'";
                    log.Error("[DatenbausteinDben.VorzeichenSoliSonstigerBezug] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// SOLISOB, positions 206..215.
        /// </summary>
        public String SoliSonstigerBezug {
            get {
                try {
                    return GetFieldByKurzBezeichnung("SOLISOB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'SoliSonstigerBezug'";
                    log.Error("[DatenbausteinDben.SoliSonstigerBezug] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VKISTLF, position 216, the sign for KirchensteuerLfd.
        /// </summary>
        public String VorzeichenKirchensteuerLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VKISTLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenKirchensteuerLfd'";
                    log.Error("[DatenbausteinDben.VorzeichenKirchensteuerLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// KISTLF, positions 217..226.
        /// </summary>
        public String KirchensteuerLfd {
            get {
                try {
                    return GetFieldByKurzBezeichnung("KISTLF");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'KirchensteuerLfd'";
                    log.Error("[DatenbausteinDben.KirchensteuerLfd] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// VKISTSOB, position 227, the sign for KirchensteuerSonstigerBezug.
        /// </summary>
        public String VorzeichenKirchensteuerSonstigerBezug {
            get {
                try {
                    return GetFieldByKurzBezeichnung("VKISTSOB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'VorzeichenKirchensteuerSonstigerBezug'";
                    log.Error("[DatenbausteinDben.VorzeichenKirchensteuerSonstigerBezug] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// KISTSOB, positions 228..237.
        /// </summary>
        public String KirchensteuerSonstigerBezug {
            get {
                try {
                    return GetFieldByKurzBezeichnung("KISTSOB");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'KirchensteuerSonstigerBezug'";
                    log.Error("[DatenbausteinDben.KirchensteuerSonstigerBezug] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// STAPAG is the last field, a single character at position 238; reading it needs a record
        /// of at least Offset + 238 characters, or getField throws and the getter wraps the error.
        /// </summary>
        public String SteuerAbzugsPfltAg {
            get {
                try {
                    return GetFieldByKurzBezeichnung("STAPAG");
                } catch (Exception ex) {
                    String message = "Fehler beim Zugriff auf 'SteuerAbzugsPfltAg'";
                    log.Error("[DatenbausteinDben.SteuerAbzugsPfltAg] " + message, ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// Set once in the constructor, which rejects null, and read on every field access through
        /// Satz.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
