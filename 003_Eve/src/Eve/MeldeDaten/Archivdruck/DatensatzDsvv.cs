/*
 * Wraps one DSVV record line. The line is fixed-width text: the first 245 characters form the
 * primary record, and the rest holds optional data blocks, each found by its four-letter marker. A
 * static field table maps short codes to 1-based inclusive column ranges. getField cuts and trims
 * those columns, and every field property reads through GetFieldByKurzBezeichnung, logging and
 * rewrapping any failure as EveException. One-letter J/N flags in the primary record decide
 * whether each block accessor searches for its marker; blocks it finds are cached per instance. A
 * static error table turns error IDs into FehlerInfo objects, and IDs it lacks are passed on to
 * the address, birth and name blocks.
 */
using System;
using System.Collections.Generic;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Satz, Ursprung and Owner have private setters assigned only in the constructor, so the text
    /// every cache below is derived from never changes after construction.
    /// </summary>
    public class DatensatzDsvv : IDatensatz
    {
        #region private fields

        /// <summary>
        /// Cached 0-based start indexes of every DBFE marker after the primary record; null until
        /// DbfePositions first runs, then reused and never recomputed.
        /// </summary>
        private int[] dbfePositions_;
        
        /// <summary>
        /// The block caches from here on all work the same way: each stays null until its accessor
        /// sees its flag set to J and finds its marker, and is then reused for the lifetime of the
        /// record.
        /// </summary>
        private DatenbausteinDben datenbausteinDben_;

        private DatenbausteinDbna datenbausteinDbna_;

        private DatenbausteinDbgb datenbausteinDbgb_;

        private DatenbausteinDban datenbausteinDban_;

        private DatenbausteinDbag datenbausteinDbag_;

        private DatenbausteinDbab datenbausteinDbab_;

        private DatenbausteinDbfz datenbausteinDbfz_;

        private DatenbausteinDbse datenbausteinDbse_;

        private DatenbausteinDbsb datenbausteinDbsb_;

        private DatenbausteinDbas datenbausteinDbas_;

        private DatenbausteinDbzd datenbausteinDbzd_;

        private DatenbausteinDbnb datenbausteinDbnb_;

        private DatenbausteinDbha datenbausteinDbha_;

        private DatenbausteinDbke datenbausteinDbke_;


        #endregion

        #region log

        /// <summary>
        /// One logger for the class inside the repository named by EveMain.LogRepositoryName,
        /// shared by all instances; every error path below writes to it before throwing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        /// <summary>
        /// Only records whose origin is in this array pass the constructor check; listing another
        /// procedure here is all that check needs to accept it.
        /// </summary>
        private static VerfahrensKuerzel[] BekannteVerfahren = { VerfahrensKuerzel.ENR, VerfahrensKuerzel.VSA };

        /// <summary>
        /// Rejects a null, empty or whitespace-only record and any origin not in BekannteVerfahren;
        /// each rejection is logged and thrown as ArgumentException naming the bad parameter. The
        /// record length is not checked here, so a short record only fails later, when a field or
        /// block beyond its end is read.
        /// </summary>
        public DatensatzDsvv(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
        {
            Owner = owner;

            if (string.IsNullOrWhiteSpace(satz))
            {
                var msg = "übergebener Datensatz null oder ohne Inhalt";
                log.Error("[DatensatzDsvv] " + msg);
                throw new ArgumentException(msg, nameof(satz));
            }

            // Array.Find returns default(VerfahrensKuerzel) when no element matches, and that
            // result is what the next line compares against None; on a match it returns the same
            // value as ursprung.
            var ist_bekannt = Array.Find(BekannteVerfahren, x => x == ursprung);
            if (ist_bekannt == VerfahrensKuerzel.None)
            {
                var msg = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
                log.Error("[DatensatzDsvv] " + msg);
                throw new ArgumentException(msg, nameof(ursprung));
            }

            Satz = satz;
            Ursprung = ursprung;
        }

        /// <summary>
        /// The raw, untrimmed record text; all FeldSpec columns and block indexes are offsets into
        /// this string.
        /// </summary>
        public string Satz { get; private set; }

        /// <summary>
        /// Origin procedure of the record, always one of the values in BekannteVerfahren once
        /// construction succeeds.
        /// </summary>
        public VerfahrensKuerzel Ursprung { get; private set; }

		#region Rohdatenzugriff auf Primärdatensatzfelder

	    #region Feldspezifikation

		/// <summary>
		/// Builds the layout of the primary record. The first two FeldSpec arguments are the
		/// 1-based inclusive start and end columns: KE covers 1..4 and BBNRAB covers 10..24, which
		/// is 15 characters. The ranges follow each other without gaps from column 1 to column 245,
		/// the value of BaseLength, and each key repeats the entry's short code. A duplicate key
		/// would make the collection initializer throw during static initialization, so the class
		/// could not be used at all.
		/// </summary>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications()
		{
			return new Dictionary<string, FeldSpec>
			{
			{ "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
			{ "VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN") },
			{ "BBNRAB", new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB", "BBNRABSENDER") },
			{ "BBNREP", new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP", "BBNREMPFAENGER") },
			{ "VERNR", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR") },
			{ "ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ED", "DATUMERSTELLUNG") },
			{ "FEKZ", new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEKZ", "FEHLER-KENNZ") },
			{ "FEAN", new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEAN", "FEHLERANZAHL") },
			{ "VSNRVFNR", new FeldSpec(64, 75, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VSNRVFNR", "VSNR-VFNR") },
			{ "RES1", new FeldSpec(76, 77, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES1", "RESERVE") },
			{ "BBNRVU", new FeldSpec(78, 92, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRVU", "BBNR-VU") },
			{ "AZVU", new FeldSpec(93, 112, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AZVU", "AKTENZEICHENVERURSACHER") },
			{ "BBNRKK", new FeldSpec(113, 127, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "BBNRKK", "BBNR-KK") },
			{ "AZKK", new FeldSpec(128, 147, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AZKK", "AKTENZEICHENKK") },
			{ "BBNRAS", new FeldSpec(148, 162, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "BBNRAS", "BBNR-ABRECH-NUNGSSTELLE") },
			{ "PERSGR", new FeldSpec(163, 165, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PERSGR", "PERSONEN-GRUPPE") },
			{ "GD", new FeldSpec(166, 167, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GD", "ABGABEGRUND") },
			{ "SASC", new FeldSpec(168, 170, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "SASC", "STAATSANGEHOERIGKEITS-SC") },
			{ "BEAM", new FeldSpec(171, 171, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BEAM", "BEAMTENTAETIGKEIT") },
			{ "MONATBEG", new FeldSpec(172, 179, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "MONATBEG", "MELDEMONAT-BEGINN") },
			{ "MONATEND", new FeldSpec(180, 181, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "MONATEND", "MELDEMONAT-ENDE") },
			{ "BBNRALT", new FeldSpec(182, 196, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRALT", "BBNR-ALT") },
			{ "DSID", new FeldSpec(197, 216, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Kannangabe, "DSID", "DATENSATZ-ID") },
			{ "KENNZST", new FeldSpec(217, 217, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZSTORNO") },
			{ "MMEN", new FeldSpec(218, 218, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMEN", "MMGRUNDDATEN") },
			{ "MMNA", new FeldSpec(219, 219, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMNA", "MM-NAME") },
			{ "MMGB", new FeldSpec(220, 220, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMGB", "MM-GEBURT") },
			{ "MMAN", new FeldSpec(221, 221, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMAN", "MM-ANSCHRIFT") },
			{ "MMAG", new FeldSpec(222, 222, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMAG", "MMARBEITGEBERANGABEN") },
			{ "MMAB", new FeldSpec(223, 223, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMAB", "MMABWEICHENDER-BESCHAEFTIGUNGSORT") },
			{ "MMFZ", new FeldSpec(224, 224, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMFZ", "MMFEHLZEITEN") },
			{ "MMSE", new FeldSpec(225, 225, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMSE", "MMSTEUERPFLICHTIGER-SONSTIGER-BEZUG") },
			{ "MMSB", new FeldSpec(226, 226, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMSB", "MMSTEUERFREIE-BEZUEGE") },
			{ "MMAS", new FeldSpec(227, 227, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMAS", "MMAUSBILDUNG") },
			{ "MMZD", new FeldSpec(228, 228, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMZD", "MMZUSATZDATEN") },
			{ "MMNB", new FeldSpec(229, 229, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMNB", "MMNEBENBESCHAEFTIGUNG-ARBEITSLOSE") },
			{ "MMHA", new FeldSpec(230, 230, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMHA", "MMHEIMARBEITER") },
			{ "MMKE", new FeldSpec(231, 231, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMKE", "MMKUENDIGUNGENTLASSUNG") },
			{ "RES2", new FeldSpec(232, 245, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES2", "RESERVE") }
			};
		}

		#endregion

		#region Fehlerspezifikation

		/// <summary>
		/// Maps each error ID to its specification. The three-argument entries give a short code
		/// from the field table as their second argument. The five-argument entries start with a
		/// FehlerArt, pass null where the field code would be, and add a processing note. Keys must
		/// be unique, as in the field table, and any non-null field code must be a key there,
		/// because GetFehlerInfo otherwise ends in its catch and returns null for that ID.
		/// </summary>
		private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
		{
			return new Dictionary<string, FehlerSpezifikation>
			{
			#region Fehlerliste Primärdatensatz (siehe DSVV-Infobaustein, Abschnitt 22.7)

			{ "DSVV001", new FehlerSpezifikation( "DSVV001", "KE", "Zulässig ist „DSVV“.") },
			{ "DSVV004", new FehlerSpezifikation( "DSVV004", "KE", "Zulässig sind im Feld VFMM im VOSZ nur die Werte „AGENR“ oder „ZSENR“.") },
			{ "DSVV910", new FehlerSpezifikation( "DSVV910", "KE", "Zulässig ist nur die Datenlänge 245.") },
			{ "DSVV005", new FehlerSpezifikation( "DSVV005", "VF", "Zulässig ist „ELENA“.") },
			{ "DSVV020", new FehlerSpezifikation( "DSVV020", "BBNRAB", "Die Betriebsnummer ist gemäß Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV zu prüfen.") },
			{ "DSVVz10", new FehlerSpezifikation( "DSVVz10", "BBNRAB", "Prüfung, ob es sich um eine zulässige Betriebsnummer handelt: Bei Dateien der Arbeitgeber (VFMM im VOSZ = „AGELE“ oder „AGENR“) muss es sich um eine Betriebsnummer eines Arbeitgebers / Rechenzentrums / Steuerberaters handeln.") },
			{ "DSVVz15", new FehlerSpezifikation( "DSVVz15", "BBNRAB", "Bei Meldungen der Arbeitgeber an die ZSS (VFMM im VOSZ = „AGELE“ oder „AGENR“) muss die BBNRAB gleich der BBNRAB im VOSZ sein.") },
			{ "DSVVz17", new FehlerSpezifikation( "DSVVz17", "BBNRAB", "Die Betriebsnummer für Zahlstellen von Versorgungsbezügen mit den ersten drei Stellen 106 – 108 sind nicht zulässig.") },
			{ "DSVVz20", new FehlerSpezifikation( "DSVVz20", "BBNREP", "Zulässig ist die Betriebsnummer des Empfängers der Datei. Bei Dateien der Arbeitgeber (VFMM = „AGELE“ oder „AGENR“) muss es sich um die Betriebsnummer der ZSS (77772222) handeln.") },
			{ "DSVV040", new FehlerSpezifikation( "DSVV040", "VERNR", "Zulässig sind nur numerische Zeichen.") },
			{ "DSVV042", new FehlerSpezifikation( "DSVV042", "VERNR", "Zulässig ist nur der Wert „01“ bis zur Bekanntgabe einer neuen Versionsnummer.") },
			{ "DSVV050", new FehlerSpezifikation( "DSVV050", "ED", "Zulässig sind nur numerische Zeichen.") },
			{ "DSVV052", new FehlerSpezifikation( "DSVV052", "ED", "Das Erstellungsdatum muss logisch richtig sein.") },
			{ "DSVV054", new FehlerSpezifikation( "DSVV054", "ED", "Das Erstellungsdatum darf nicht größer als das Verarbeitungsdatum sein.") },
			{ "DSVV056", new FehlerSpezifikation( "DSVV056", "ED", "Die Uhrzeit muss logisch richtig sein.") },
			{ "DSVV062", new FehlerSpezifikation( "DSVV062", "FEKZ", "Zulässig ist „0“, „1“ oder „3“.") },
			{ "DSVVz35", new FehlerSpezifikation( "DSVVz35", "FEKZ", "Bei Meldungen der Arbeitgeber zur ZSS (VFMM im VOSZ = „AGELE“ oder „AGENR“) ist nur der Wert „0“ zulässig.") },
			{ "DSVV070", new FehlerSpezifikation( "DSVV070", "FEAN", "Zulässig sind nur numerische Zeichen.") },
			{ "DSVV072", new FehlerSpezifikation( "DSVV072", "FEAN", "Ist im Feld FEKZ der Wert „0“ angegeben, ist hier nur der Wert „0“ zulässig.") },
			{ "DSVVz50", new FehlerSpezifikation( "DSVVz50", "FEAN", "Ist im Feld FEKZ ein Wert > „0“ angegeben, ist hier nur ein Wert von „1“ bis „9“ zulässig.") },
			{ "DSVVz52", new FehlerSpezifikation( "DSVVz52", "FEAN", "Zulässig ist nur die Zahl, die mit der Anzahl der gezählten Fehler im Datensatz übereinstimmt (maximal „9“).") },
			{ "DSVVz53", new FehlerSpezifikation( "DSVVz53", "VSNRVFNR", "Zulässig ist nur die Grundstellung.") },
			{ "DSVV900", new FehlerSpezifikation( "DSVV900", "RES1", "Zulässig ist nur die Grundstellung.") },
			{ "DSVV142", new FehlerSpezifikation( "DSVV142", "BBNRVU", "Es ist die Betriebsnummer gemäß Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV zu prüfen.") },
			{ "DSVVz58", new FehlerSpezifikation( "DSVVz58", "BBNRVU", "Die Betriebsnummer muss in der Betriebsdatei der Bundesagentur für Arbeit enthalten sein.") },
			{ "DSVVz60", new FehlerSpezifikation( "DSVVz60", "BBNRVU", "Die Betriebsnummer für Zahlstellen von Versorgungsbezügen mit den ersten drei Stellen 106 – 108 sind nicht zulässig.") },
			{ "DSVV170", new FehlerSpezifikation( "DSVV170", "BBNRKK", "Es wird die Betriebsnummer gemäß Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV geprüft.") },
			{ "DSVV171", new FehlerSpezifikation( "DSVV171", "BBNRKK", "Die ZSS hat zu Qualitätssicherungszwecken Betriebsnummern vergeben lassen, die nicht mit Außenwirkung vergeben wurden. Die Verwendung dieser Betriebsnummern ist im Meldeverfahren unzulässig. ") },
			{ "DSVV174", new FehlerSpezifikation( "DSVV174", "BBNRKK", "Bei Meldungen der Arbeitgeber an die ZSS (VFMM im VOSZ = „AGELE“ oder „AGENR“) sind die Betriebsnummern „32023311“, „35382142“, „37912580“, „47056789“ und „15451439“ unzulässig.") },
			{ "DSVV190", new FehlerSpezifikation( "DSVV190", "BBNRAS", "Betriebsnummer entspricht nicht Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV. ") },
			{ "DSVV195", new FehlerSpezifikation( "DSVV195", "BBNRAS", "Die ZSS hat zu Qualitätssicherungszwecken Betriebsnummern vergeben lassen, die nicht mit Außenwirkung vergeben wurden. Die Verwendung dieser Betriebsnummern ist im Meldeverfahren unzulässig.") },
			{ "DSVV200", new FehlerSpezifikation( "DSVV200", "PERSGR", "Zulässig ist nur die Grundstellung (Für die Vergabe einer VSNR oder Verfahrensnummer ist die Personengruppe nicht erforderlich).") },
			{ "DSVV902", new FehlerSpezifikation( "DSVV902", "GD", "Zulässig ist nur die Grundstellung.") },
			{ "DSVV215", new FehlerSpezifikation( "DSVV215", "SASC", "Zulässig sind nur die Staatsangehörigkeitsschlüssel des statistischen Bundesamtes gem. Anlage 8 des gemeinsamen Rundschreibens DEÜV.") },
			{ "DSVV600", new FehlerSpezifikation( "DSVV600", "BEAM", "Zulässig sind nur „J“ oder „N“.") },
			{ "DSVV903", new FehlerSpezifikation( "DSVV903", "MONATBEG", "Zulässig ist nur die Grundstellung.") },
			{ "DSVV904", new FehlerSpezifikation( "DSVV904", "MONATEND", "Zulässig ist nur die Grundstellung.") },
			{ "DSVV219", new FehlerSpezifikation( "DSVV219", "KENNZST", "Zulässig ist nur „N“.") },
			{ "DSVV260", new FehlerSpezifikation( "DSVV260", "MMEN", "Zulässig ist nur „N“.") },
			{ "DSVV270", new FehlerSpezifikation( "DSVV270", "MMNA", "Zulässig ist nur „J“.") },
			{ "DSVV931", new FehlerSpezifikation( "DSVV931", "MMNA", "Bei MMNA = „J“ muss der Datenbaustein-DBNA - Name vorhanden sein.") },
			{ "DSVV280", new FehlerSpezifikation( "DSVV280", "MMGB", "Zulässig ist nur „J“.") },
			{ "DSVV932", new FehlerSpezifikation( "DSVV932", "MMGB", "Bei MMGB = „J“ muss der Datenbaustein-DBGB – Geburtsangaben vorhanden sein.") },
			{ "DSVV290", new FehlerSpezifikation( "DSVV290", "MMAN", "Zulässig ist nur „J“.") },
			{ "DSVV933", new FehlerSpezifikation( "DSVV933", "MMAN", "Bei MMAN = „J“ muss der Datenbaustein-DBAN - Anschrift vorhanden sein.") },
			{ "DSVV650", new FehlerSpezifikation( "DSVV650", "MMAG", "Zulässig ist nur „N“.") },
			{ "DSVV660", new FehlerSpezifikation( "DSVV660", "MMAB", "Zulässig ist nur „N“.") },
			{ "DSVV670", new FehlerSpezifikation( "DSVV670", "MMFZ", "Zulässig ist nur „N“.") },
			{ "DSVV680", new FehlerSpezifikation( "DSVV680", "MMSE", "Zulässig ist nur „N“.") },
			{ "DSVV690", new FehlerSpezifikation( "DSVV690", "MMSB", "Zulässig ist nur „N“.") },
			{ "DSVV700", new FehlerSpezifikation( "DSVV700", "MMAS", "Zulässig ist nur „N“.") },
			{ "DSVV710", new FehlerSpezifikation( "DSVV710", "MMZD", "Zulässig ist nur „N“.") },
			{ "DSVV720", new FehlerSpezifikation( "DSVV720", "MMNB", "Zulässig ist nur „N“.") },
			{ "DSVV730", new FehlerSpezifikation( "DSVV730", "MMHA", "Zulässig ist nur „N“.") },
			{ "DSVV740", new FehlerSpezifikation( "DSVV740", "MMKE", "Zulässig ist nur „N“.") },
			{ "DSVV901", new FehlerSpezifikation( "DSVV901", "RES2", "Zulässig ist nur die Grundstellung") },
			#endregion

			#region Fehlerliste Tool

			{ "DSVVH00", new FehlerSpezifikation( FehlerArt.Hinweis, "DSVVH00", null, "Die Adressdaten waren nicht korrekt und wurden verändert", "Die gelieferten Adressdaten wurden korrigiert und können in die Bestandsdaten übernommen werden.") },
			{ "DSVVH10", new FehlerSpezifikation( FehlerArt.Hinweis, "DSVVH10", null, "Antrag auf Vergabe einer Verfahrensnummer führte zu Prüffall", "Die Meldung des Datensatzes DSVV führte zu einem Prüffall. Nach abschließender Bearbeitung durch den Rentenversicherungsträger erhalten Sie weitere Nachricht.") },
			{ "DBVRz02", new FehlerSpezifikation( FehlerArt.Fehler, "DBVRz02", null, "Personenbezogene Daten sind unplausibel", "Es handelt sich offensichtlich um Testdaten. Die Bearbeitung des Prüffalls wurde vom zuständigen Rentenversicherungsträger abgewiesen.") },
			{ "DSVVz90", new FehlerSpezifikation( FehlerArt.Fehler, "DSVVz90", null, "Prüffall - Bitte Vergabe im DEÜV-Verfahren einleiten", "Im ELENA-Verfahren werden keine Prüffälle bei abhängig Beschäftigten erzeugt. Bitte leiten Sie die Vergabe der Versicherungsnummer im DEÜV-Verfahren über die Einzugsstelle des Gesamtsozialversicherungsbeitrages ein.") },
			{ "DSVVz91", new FehlerSpezifikation( FehlerArt.Fehler, "DSVVz91", null, "Keine VSNR vorhanden - Bitte Vergabe im DEÜV-Verfahren einleiten", "Im ELENA-Verfahren werden keine Versicherungsnummern für abhängig Beschäftigte vergeben. Bitte leiten Sie die Vergabe der Versicherungsnummer im DEÜV-Verfahren über die Einzugsstelle des Gesamtsozialversicherungsbeitrages ein.") },

			#endregion
			};
		}
		#endregion

		/// <summary>
		/// Resolves an error ID to a FehlerInfo. It first tries this record's own table, adding the
		/// field's long name and its current trimmed value. Otherwise it asks the DBAN, DBGB and
		/// DBNA blocks in that order and takes the first non-null answer. It returns null when no
		/// source knows the ID, and every exception is swallowed into null, including a null ID, an
		/// unknown field code or a record too short for the field.
		/// </summary>
		public FehlerInfo GetFehlerInfo(string fehlerId)
		{
			try
			{
				FehlerSpezifikation fs;
				// TryGetValue leaves fs null on a miss, which selects the block fallback below; a
				// null fehlerId throws inside TryGetValue and ends up in the catch.
				fehlerSpez.TryGetValue(fehlerId, out fs);

				if (fs != null)
				{
					string feldName = null;
					string feldWert = null;
					// Tool-issued entries carry no field code, so their FehlerInfo gets null for
					// both field name and field value.
					if (!string.IsNullOrWhiteSpace(fs.FeldKuerzel))
					{
						// Indexes the static field table by the error's field code; the value
						// comes from the current record, so the same ID can report different
						// values for different records.
						feldName = fieldSpec[fs.FeldKuerzel].Langbezeichnung;
						feldWert = GetFieldByKurzBezeichnung(fs.FeldKuerzel);
					}

					return new FehlerInfo(fs.Art, "DSVV", feldName, fs.Beschreibung, fehlerId, feldWert, fs.BearbeitungsHinweis);
				}

				FehlerInfo retFi = null;
				// Each check goes through the public property first, because that call locates and
				// caches the block; only then is the backing field filled. A block is asked only
				// when its flag reads J and its marker was found.
				if (retFi == null && DatenbausteinDban != null) retFi = datenbausteinDban_.GetFehlerInfo(fehlerId);
				if (retFi == null && DatenbausteinDbgb != null) retFi = datenbausteinDbgb_.GetFehlerInfo(fehlerId);
				if (retFi == null && DatenbausteinDbna != null) retFi = datenbausteinDbna_.GetFehlerInfo(fehlerId);

				return retFi;
			}
			catch 
			{
			}

			// Reached only when an exception was swallowed above; the successful paths all return
			// inside the try.
			return null;
		}

		/// <summary>
		/// Length of the primary record. As a 0-based index it is also where every block search
		/// starts, which is the 246th character, right after RES2 ends.
		/// </summary>
		private static int BaseLength { get { return 245; } }

		/// <summary>
		/// Returns the trimmed text of the 1-based inclusive columns startPos..endPos, so a
		/// blank-filled field comes back as an empty string. It throws EveException when the start
		/// is negative, lies after the end, or the end lies beyond the record. A record of 200
		/// characters therefore fails for DSID (197..216) but still serves BBNRALT (182..196).
		/// </summary>
		private string getField(int startPos, int endPos)
        {
            if ( startPos < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            if (startPos > endPos)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }

            if (endPos > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            
            // Converts to a 0-based start and an inclusive length: VERNR 40..41 becomes
            // Substring(39, 2), and RES2 232..245 becomes Substring(231, 14).
            var retVal = Satz.Substring(startPos - 1, endPos - startPos + 1);

            return retVal.Trim();
        }

		/// <summary>
		/// Looks up the column range by short code; an unknown code throws KeyNotFoundException
		/// from the indexer before getField runs any of its checks.
		/// </summary>
		private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
	    {
			var fs = fieldSpec[kurzBezeichnung];
		    return getField(fs.StartPos, fs.EndPos);
	    }

		/// <summary>
		/// Both tables are built once per type, in declaration order, when the class is first used,
		/// and shared by all instances; nothing in the class changes them afterwards.
		/// </summary>
		private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
		private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

		#endregion

		#region Zugriff auf ELENA-Datenbausteine und Fehlermeldungen

		/// <summary>
		/// Finds every DBFE marker after the primary record and caches their 0-based indexes. After
		/// each hit the search restarts 10 characters further on, so a marker is never counted
		/// twice and no new one is looked for in the ten characters from its start. Markers at 245
		/// and 300 give [245, 300]; with none present the result is an empty array.
		/// </summary>
		private int[] DbfePositions
		{
			get
			{
				if (dbfePositions_ != null) return dbfePositions_;
				var positionenToFind = new List<int>();
				int i = Satz.IndexOf("DBFE", BaseLength);
				// IndexOf returns -1 on a miss, and any hit lies at or after the search start,
				// which is never below BaseLength, so the loop stops exactly when no further
				// marker is found.
				while (i >= BaseLength)
				{
					positionenToFind.Add(i);
					i += 10;
					i = Satz.IndexOf("DBFE", i);
				}
				dbfePositions_ = positionenToFind.ToArray();
				return dbfePositions_;
			}
		}

		/// <summary>
		/// Number of DBFE blocks, taken from the cached positions, so only the first call pays for
		/// the scan.
		/// </summary>
		public int AnzahlDatenbausteineDbfe { get { return DbfePositions.Length; } }

		/// <summary>
		/// Builds a new array of new DatenbausteinDbfe objects on every access, one per cached
		/// position in ascending order. Two reads therefore return different objects for the same
		/// blocks.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
		{
			get 
			{
				var list = new DatenbausteinDbfe[AnzahlDatenbausteineDbfe];
				for (int i = 0; i < AnzahlDatenbausteineDbfe; i++)
				{
					list[i] = new DatenbausteinDbfe(this, DbfePositions[i]);
				}
				return list;
			} 
		}

		/// <summary>
		/// Located lazily. The search runs only when MMEN reads J in any case and nothing is cached
		/// yet, and it looks for the first DBEN after the primary record. If the flag is not J or
		/// the marker is missing, the result is null, and the search runs again on the next access.
		/// </summary>
		public DatenbausteinDben DatenbausteinDben
		{
			get
			{
				if (IstDatenbausteinDbenVorhanden && datenbausteinDben_ == null)
				{
					// Only the first occurrence is used, and the index handed to the block is
					// 0-based, unlike the 1-based FeldSpec columns.
					var posDben = Satz.IndexOf("DBEN", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDben_ = new DatenbausteinDben(this, posDben);
					}
				}
				return datenbausteinDben_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMNA and marker DBNA; GetFehlerInfo relies on this
		/// accessor to fill the cache before it asks the block.
		/// </summary>
		public DatenbausteinDbna DatenbausteinDbna
		{
			get
			{
				if (IstDatenbausteinDbnaVorhanden && datenbausteinDbna_ == null)
				{
					var posDben = Satz.IndexOf("DBNA", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbna_ = new DatenbausteinDbna(this, posDben);
					}
				}
				return datenbausteinDbna_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMGB and marker DBGB; it is the second block
		/// GetFehlerInfo consults.
		/// </summary>
		public DatenbausteinDbgb DatenbausteinDbgb
		{
			get
			{
				if (IstDatenbausteinDbgbVorhanden && datenbausteinDbgb_ == null)
				{
					var posDben = Satz.IndexOf("DBGB", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbgb_ = new DatenbausteinDbgb(this, posDben);
					}
				}
				return datenbausteinDbgb_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMAN and marker DBAN; it is the first block
		/// GetFehlerInfo consults.
		/// </summary>
		public DatenbausteinDban DatenbausteinDban
		{
			get
			{
				if (IstDatenbausteinDbanVorhanden && datenbausteinDban_ == null)
				{
					var posDben = Satz.IndexOf("DBAN", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDban_ = new DatenbausteinDban(this, posDben);
					}
				}
				return datenbausteinDban_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMAG and marker DBAG.
		/// </summary>
		public DatenbausteinDbag DatenbausteinDbag
		{
			get
			{
				if (IstDatenbausteinDbagVorhanden && datenbausteinDbag_ == null)
				{
					var posDben = Satz.IndexOf("DBAG", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbag_ = new DatenbausteinDbag(this, posDben);
					}
				}
				return datenbausteinDbag_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMAB and marker DBAB.
		/// </summary>
		public DatenbausteinDbab DatenbausteinDbab
		{
			get
			{
				if (IstDatenbausteinDbabVorhanden && datenbausteinDbab_ == null)
				{
					var posDben = Satz.IndexOf("DBAB", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbab_ = new DatenbausteinDbab(this, posDben);
					}
				}
				return datenbausteinDbab_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMFZ and marker DBFZ.
		/// </summary>
		public DatenbausteinDbfz DatenbausteinDbfz
		{
			get
			{
				if (IstDatenbausteinDbfzVorhanden && datenbausteinDbfz_ == null)
				{
					var posDben = Satz.IndexOf("DBFZ", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbfz_ = new DatenbausteinDbfz(this, posDben);
					}
				}
				return datenbausteinDbfz_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMSE and marker DBSE.
		/// </summary>
		public DatenbausteinDbse DatenbausteinDbse
		{
			get
			{
				if (IstDatenbausteinDbseVorhanden && datenbausteinDbse_ == null)
				{
					var posDben = Satz.IndexOf("DBSE", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbse_ = new DatenbausteinDbse(this, posDben);
					}
				}
				return datenbausteinDbse_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMSB and marker DBSB.
		/// </summary>
		public DatenbausteinDbsb DatenbausteinDbsb
		{
			get
			{
				if (IstDatenbausteinDbsbVorhanden && datenbausteinDbsb_ == null)
				{
					var posDben = Satz.IndexOf("DBSB", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbsb_ = new DatenbausteinDbsb(this, posDben);
					}
				}
				return datenbausteinDbsb_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMAS and marker DBAS.
		/// </summary>
		public DatenbausteinDbas DatenbausteinDbas
		{
			get
			{
				if (IstDatenbausteinDbasVorhanden && datenbausteinDbas_ == null)
				{
					var posDben = Satz.IndexOf("DBAS", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbas_ = new DatenbausteinDbas(this, posDben);
					}
				}
				return datenbausteinDbas_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMZD and marker DBZD.
		/// </summary>
		public DatenbausteinDbzd DatenbausteinDbzd
		{
			get
			{
				if (IstDatenbausteinDbzdVorhanden && datenbausteinDbzd_ == null)
				{
					var posDben = Satz.IndexOf("DBZD", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbzd_ = new DatenbausteinDbzd(this, posDben);
					}
				}
				return datenbausteinDbzd_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMNB and marker DBNB.
		/// </summary>
		public DatenbausteinDbnb DatenbausteinDbnb
		{
			get
			{
				if (IstDatenbausteinDbnbVorhanden && datenbausteinDbnb_ == null)
				{
					var posDben = Satz.IndexOf("DBNB", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbnb_ = new DatenbausteinDbnb(this, posDben);
					}
				}
				return datenbausteinDbnb_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMHA and marker DBHA.
		/// </summary>
		public DatenbausteinDbha DatenbausteinDbha
		{
			get
			{
				if (IstDatenbausteinDbhaVorhanden && datenbausteinDbha_ == null)
				{
					var posDben = Satz.IndexOf("DBHA", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbha_ = new DatenbausteinDbha(this, posDben);
					}
				}
				return datenbausteinDbha_;
			}
		}

		/// <summary>
		/// Same lazy lookup, driven by flag MMKE and marker DBKE.
		/// </summary>
		public DatenbausteinDbke DatenbausteinDbke
		{
			get
			{
				if (IstDatenbausteinDbkeVorhanden && datenbausteinDbke_ == null)
				{
					var posDben = Satz.IndexOf("DBKE", BaseLength);
					if (posDben >= BaseLength)
					{
						datenbausteinDbke_ = new DatenbausteinDbke(this, posDben);
					}
				}
				return datenbausteinDbke_;
			}
		}

		#endregion

        #region Feldzugriff

        /// <summary>
        /// Columns 1..4. Like every field property below, a failed read is logged under the
        /// property's name and rethrown as EveException with the original exception as inner
        /// exception. That covers a record shorter than the field's end column.
        /// </summary>
        public string Kennung   
        {
            get 
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatensatzDsvv.Kennung] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 5..9, trimmed.
        /// </summary>
        public string Verfahren
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("VF");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Verfahren'";
                    log.Error("[DatensatzDsvv.Verfahren] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 10..24 (BBNRAB), 15 characters, trimmed.
        /// </summary>
        public string BetriebsNrErsteller
        {
            get 
            {
                try
				{
					return GetFieldByKurzBezeichnung("BBNRAB");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BetriebsNrErsteller'";
                    log.Error("[DatensatzDsvv.BetriebsNrErsteller] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 25..39 (BBNREP), trimmed.
        /// </summary>
        public string BetriebsNrEmpfaenger
        {
            get 
            { 
                 try
				 {
					 return GetFieldByKurzBezeichnung("BBNREP");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
                    log.Error("[DatensatzDsvv.BetriebsNrEmpfaenger] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 40..41, returned as text; Version parses it.
        /// </summary>
        public string VersionsNrDatensatz
        {
            get 
            {
                try
				{
					return GetFieldByKurzBezeichnung("VERNR");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'VersionsNrDatensatz'";
                    log.Error("[DatensatzDsvv.VersionsNrDatensatz] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

		/// <summary>
		/// Parses the two-digit version in base 10, so "01" gives 1. Parse errors pass through
		/// unwrapped; only a failed column read arrives as EveException.
		/// </summary>
		public int Version { get { return Convert.ToInt32(VersionsNrDatensatz, 10); } }

        /// <summary>
        /// Columns 42..61, returned as raw trimmed text without any date parsing.
        /// </summary>
        public string DatumErstellung
        {
            get 
            {
                try
				{
					return GetFieldByKurzBezeichnung("ED");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'DatumErstellung'";
                    log.Error("[DatensatzDsvv.DatumErstellung] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        
        /// <summary>
        /// Single column 62; HasErrors compares this text directly.
        /// </summary>
        public string FehlerKennzeichen
        {
            get 
            {
				try
				{
					return GetFieldByKurzBezeichnung("FEKZ");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
                    log.Error("[DatensatzDsvv.FehlerKennzeichen] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Single column 63 parsed as an int, so "3" gives 3. A blank column trims to an empty
        /// string that int.Parse rejects, and that error is wrapped into EveException just like a
        /// failed read.
        /// </summary>
        public int FehlerAnzahl
        {
            get
            {
                try
                {
                    return int.Parse(GetFieldByKurzBezeichnung("FEAN"));
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'FehlerAnzahl'";
                    log.Error("[DatensatzDsvv.FehlerAnzahl] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 64..75 (VSNRVFNR), trimmed.
        /// </summary>
        public string VersichertenNr
        {
            get 
		    {
				try
				{
					return GetFieldByKurzBezeichnung("VSNRVFNR");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'VersichertenNr'";
                    log.Error("[DatensatzDsvv.VersichertenNr] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 76..77, trimmed, so a blank reserve reads as an empty string.
        /// </summary>
        public string Reserve1
        {
            get 
            { 
			    try
				{
					return GetFieldByKurzBezeichnung("RES1");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Reserve1'";
                    log.Error("[DatensatzDsvv.Reserve1] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 78..92 (BBNRVU), trimmed.
        /// </summary>
        public string BetriebsNrVerursacher
        {
            get 
            {
                try
				{
					return GetFieldByKurzBezeichnung("BBNRVU");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BetriebsNrVerursacher'";
                    log.Error("[DatensatzDsvv.BetriebsNrVerursacher] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 93..112 (AZVU), trimmed.
        /// </summary>
        public string AktenzeichenVerursacher
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("AZVU");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'AktenzeichenVerursacher'";
                    log.Error("[DatensatzDsvv.AktenzeichenVerursacher] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 113..127 (BBNRKK), trimmed.
        /// </summary>
        public string BetriebsNrKksBeschaeftigten
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("BBNRKK");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BetriebsNrKksBeschaeftigten'";
                    log.Error("[DatensatzDsvv.BetriebsNrKksBeschaeftigten] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 128..147 (AZKK), trimmed.
        /// </summary>
        public string AktenzeichenKks
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("AZKK");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'AktenzeichenKks'";
                    log.Error("[DatensatzDsvv.AktenzeichenKks] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 148..162 (BBNRAS), trimmed.
        /// </summary>
        public string BetriebsNrAbrechnungsstelle
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("BBNRAS");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BetriebsNrAbrechnungsstelle'";
                    log.Error("[DatensatzDsvv.BetriebsNrAbrechnungsstelle] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 163..165, returned as text without numeric parsing.
        /// </summary>
        public string PersonengruppeAnlage3
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("PERSGR");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'PersonengruppeAnlage3'";
                    log.Error("[DatensatzDsvv.PersonengruppeAnlage3] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 166..167, returned as text.
        /// </summary>
        public string Abgabegrund
        {
            get {
                try
				{
					return GetFieldByKurzBezeichnung("GD");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Abgabegrund'";
                    log.Error("[DatensatzDsvv.Abgabegrund] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 168..170 (SASC), trimmed.
        /// </summary>
        public string Staatsangehoerigkeit
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("SASC");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Staatsangehoerigkeit'";
                    log.Error("[DatensatzDsvv.Staatsangehoerigkeit] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Single column 171, returned as text.
        /// </summary>
        public string Beamtentaetigkeit
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("BEAM");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Beamtentaetigkeit'";
                    log.Error("[DatensatzDsvv.Beamtentaetigkeit] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 172..179, returned as raw text.
        /// </summary>
        public string BeginnMeldemonat
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("MONATBEG");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BeginnMeldemonat'";
                    log.Error("[DatensatzDsvv.BeginnMeldemonat] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 180..181, returned as raw text.
        /// </summary>
        public string EndeMeldemonat
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("MONATEND");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'EndeMeldemonat'";
                    log.Error("[DatensatzDsvv.EndeMeldemonat] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 182..196 (BBNRALT), trimmed.
        /// </summary>
        public string BetriebsNrAlt
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("BBNRALT");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'BetriebsNrAlt'";
                    log.Error("[DatensatzDsvv.BetriebsNrAlt] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 197..216 (DSID), trimmed.
        /// </summary>
        public string DatensatzId
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("DSID");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'DatensatzId'";
                    log.Error("[DatensatzDsvv.DatensatzId] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Single column 217, returned as text.
        /// </summary>
        public string KennzeichenStorno
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'KennzeichenStorno'";
                    log.Error("[DatensatzDsvv.KennzeichenStorno] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 218. It is true only for J or j after trimming, so blank, N or any other value
        /// gives false. DatenbausteinDben and Datenbausteine read this flag again on every access.
        /// </summary>
        public bool IstDatenbausteinDbenVorhanden
        {
            get
            {
                try
				{
					return GetFieldByKurzBezeichnung("MMEN").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbenVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbenVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 219; true only for J in either case. It gates DatenbausteinDbna and so also the
        /// DBNA fallback in GetFehlerInfo.
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMNA").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbnaVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbnaVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 220; true only for J in either case. It gates DatenbausteinDbgb and the DBGB
        /// fallback in GetFehlerInfo.
        /// </summary>
        public bool IstDatenbausteinDbgbVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMGB").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbgbVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbgbVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 221; true only for J in either case. It gates DatenbausteinDban and the DBAN
        /// fallback in GetFehlerInfo.
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMAN").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbanVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbanVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 222; J in either case enables the DBAG lookup.
        /// </summary>
        public bool IstDatenbausteinDbagVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMAG").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbagVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbagVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 223; J in either case enables the DBAB lookup.
        /// </summary>
        public bool IstDatenbausteinDbabVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMAB").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbabVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbabVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 224; J in either case enables the DBFZ lookup.
        /// </summary>
        public bool IstDatenbausteinDbfzVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMFZ").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbfzVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbfzVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 225; J in either case enables the DBSE lookup.
        /// </summary>
        public bool IstDatenbausteinDbseVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMSE").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbseVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbseVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 226; J in either case enables the DBSB lookup.
        /// </summary>
        public bool IstDatenbausteinDbsbVorhanden
        {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMSB").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbsbVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbsbVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 227; J in either case enables the DBAS lookup.
        /// </summary>
        public bool IstDatenbausteinDbasVorhanden {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMAS").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbasVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbasVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 228; J in either case enables the DBZD lookup.
        /// </summary>
        public bool IstDatenbausteinDbzdVorhanden {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMZD").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbzdVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbzdVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 229; J in either case enables the DBNB lookup.
        /// </summary>
        public bool IstDatenbausteinDbnbVorhanden {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMNB").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbnbVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbnbVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 230; J in either case enables the DBHA lookup.
        /// </summary>
        public bool IstDatenbausteinDbhaVorhanden
        {
            get {
                try
				{
					return GetFieldByKurzBezeichnung("MMHA").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbhaVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbhaVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Column 231; J in either case enables the DBKE lookup.
        /// </summary>
        public bool IstDatenbausteinDbkeVorhanden {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("MMKE").ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbkeVorhanden'";
                    log.Error("[DatensatzDsvv.IstDatenbausteinDbkeVorhanden] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Columns 232..245, the last field of the primary record; its end column equals
        /// BaseLength.
        /// </summary>
        public string Reserve2 {
            get 
            { 
                try
				{
					return GetFieldByKurzBezeichnung("RES2");
                }
                catch (Exception ex)
                {
                    const string msg = "Fehler beim Zugriff auf 'Reserve2'";
                    log.Error("[DatensatzDsvv.Reserve2] " + msg,ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Record file this record belongs to, set from the constructor argument without a null
        /// check.
        /// </summary>
        public MeldeDatensatzDatei Owner { get; private set; }

		/// <summary>
		/// Yields the same freshly built DBFE objects as DatenbausteineDbfe.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> Fehler { get { return DatenbausteineDbfe; } }

	    /// <summary>
	    /// Deferred iterator: nothing is read until enumeration, and each enumeration reads all
	    /// flags again. Single blocks appear in alphabetical order of their markers, not in the
	    /// column order of their flags, and come from the shared caches. A block whose flag is J
	    /// but whose marker is missing is yielded as null. The DBFE blocks come last, as new
	    /// objects each time.
	    /// </summary>
	    public IEnumerable<IDatenbaustein> Datenbausteine
	    {
		    get
		    {
				if (IstDatenbausteinDbabVorhanden) yield return DatenbausteinDbab;
				if (IstDatenbausteinDbagVorhanden) yield return DatenbausteinDbag;
				if (IstDatenbausteinDbanVorhanden) yield return DatenbausteinDban;
				if (IstDatenbausteinDbasVorhanden) yield return DatenbausteinDbas;
				if (IstDatenbausteinDbenVorhanden) yield return DatenbausteinDben;
				if (IstDatenbausteinDbfzVorhanden) yield return DatenbausteinDbfz;
				if (IstDatenbausteinDbgbVorhanden) yield return DatenbausteinDbgb;
				if (IstDatenbausteinDbhaVorhanden) yield return DatenbausteinDbha;
				if (IstDatenbausteinDbkeVorhanden) yield return DatenbausteinDbke;
				if (IstDatenbausteinDbnaVorhanden) yield return DatenbausteinDbna;
				if (IstDatenbausteinDbnbVorhanden) yield return DatenbausteinDbnb;
				if (IstDatenbausteinDbsbVorhanden) yield return DatenbausteinDbsb;
				if (IstDatenbausteinDbseVorhanden) yield return DatenbausteinDbse;
				if (IstDatenbausteinDbzdVorhanden) yield return DatenbausteinDbzd;
				foreach (var dbfe in DatenbausteineDbfe)
				{
					yield return dbfe;
				}
		    }
	    }

	    /// <summary>
	    /// True only when FEKZ reads exactly "1"; "0", a blank column and every other value count
	    /// as no errors.
	    /// </summary>
	    public bool HasErrors { get { return FehlerKennzeichen == "1"; } }
	    #endregion
    }
}
