/*
 * Wraps one fixed-width record string and gives access to its fields, its trailing Datenbausteine
 * and the texts for its error ids. The first 245 characters hold fixed fields, whose 1-based
 * inclusive positions come from the static fieldSpec table; every field getter goes through
 * GetFieldByKurzBezeichnung and getField, which cut out the substring and trim it. The text after
 * BaseLength is searched for four-letter codes such as DBEN or DBFE, and a Baustein object is
 * built at the index found only when the matching one-character flag in the fixed part reads J.
 * Single Bausteine and the DBFE positions are cached in instance fields after first access, which
 * stays consistent because Satz is only set in the constructor. GetFehlerInfo resolves an id
 * against the static fehlerSpez table first and then asks each present Baustein in turn.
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
    /// Datensatz des Datenaustausch Meldedaten Version DEÜV V1.0 F jjmm
    /// Außenmelder ZSS - Chipkartenstelle (MVDS-CS)
    /// </summary>
    public class DatensatzMvds : IDatensatz
    {
        /// <summary>
        /// One log4net logger for the whole class, taken from the repository named by
        /// EveMain.LogRepositoryName. The constructor and each field getter that has a try/catch
        /// write an error entry through it before they throw, so every wrapped failure appears once
        /// in the log with the property name in brackets.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The origin codes the constructor accepts. Only ENA is listed, so building an instance
        /// with any other VerfahrensKuerzel as ursprung throws ArgumentException. Adding a code to
        /// this array is how this class is opened to further origins; nothing else in the class
        /// reads Ursprung.
        /// </summary>
        private static VerfahrensKuerzel[] BekannteVerfahren = new[]
        {
            VerfahrensKuerzel.ENA
        };
        #region private fields

        /// <summary>
        /// Feldspezifikationen
        /// Key ist Feldkuerzel, Wert ist die Feldspezifikation
        /// </summary>
        static private Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// The two static tables are built once, when the type initializes: fieldSpec maps a field
        /// short code to its position spec, and fehlerSpez maps an error id to its description.
        /// Both use collection initializers, which call Dictionary.Add, so a duplicate key in
        /// either builder method throws during type initialization and shows up as a
        /// TypeInitializationException on first use of the class. GetFehlerInfo takes each entry's
        /// non-null feldKuerzel from fehlerSpez and uses it as a key into fieldSpec.
        /// </summary>
        static private Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Cache of the 0-based indexes in Satz where each DBFE block starts. Null means the scan
        /// has not run yet; an empty array means it ran and found nothing. DbfePositions fills it
        /// once, and it is never cleared afterwards.
        /// </summary>
        private int[] dbfePositions_ = null;

        /// <summary>
        /// Lazily created Baustein objects, one per optional block type. Each stays null until its
        /// property getter sees the flag J in the fixed part and then finds the block's four-letter
        /// code after BaseLength. Once set it is never reset, so later reads return the same
        /// instance. This one depends on flag MMEN at position 218.
        /// </summary>
        private DatenbausteinDben datenbausteinDben_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbna getter; its flag is MMNA at position 219.
        /// </summary>
        private DatenbausteinDbna datenbausteinDbna_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbgb getter; its flag is MMGB at position 220.
        /// </summary>
        private DatenbausteinDbgb datenbausteinDbgb_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDban getter; its flag is MMAN at position 221.
        /// </summary>
        private DatenbausteinDban datenbausteinDban_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbag getter; its flag is MMAG at position 222.
        /// </summary>
        private DatenbausteinDbag datenbausteinDbag_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbab getter; its flag is MMAB at position 223.
        /// </summary>
        private DatenbausteinDbab datenbausteinDbab_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbfz getter; its flag is MMFZ at position 224.
        /// </summary>
        private DatenbausteinDbfz datenbausteinDbfz_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbse getter; its flag is MMSE at position 225.
        /// </summary>
        private DatenbausteinDbse datenbausteinDbse_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbsb getter; its flag is MMSB at position 226.
        /// </summary>
        private DatenbausteinDbsb datenbausteinDbsb_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbas getter; its flag is MMAS at position 227.
        /// </summary>
        private DatenbausteinDbas datenbausteinDbas_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbzd getter; its flag is MMZD at position 228.
        /// </summary>
        private DatenbausteinDbzd datenbausteinDbzd_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbnb getter; its flag is MMNB at position 229.
        /// </summary>
        private DatenbausteinDbnb datenbausteinDbnb_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbha getter; its flag is MMHA at position 230.
        /// </summary>
        private DatenbausteinDbha datenbausteinDbha_ = null;
        /// <summary>
        /// Filled by the DatenbausteinDbke getter; its flag is MMKE at position 231.
        /// </summary>
        private DatenbausteinDbke datenbausteinDbke_ = null;
        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="satz"></param>
        /// <param name="ursprung"></param>
        public DatensatzMvds(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
        {
            // Owner is stored first and exposed through the IDatensatz Owner property. Nothing
            // else in this class reads it, so it has no effect on parsing or on error lookup.
            this.Owner = owner;

            // Null, empty and whitespace-only strings are all rejected. A non-blank string of any
            // length passes, because length is checked only later: when a field is read, getField
            // throws EveException, and when a Baustein is searched, IndexOf needs at least
            // BaseLength characters.
            if (string.IsNullOrWhiteSpace(satz))
            {
                // The same text goes to the log and into the exception, so both report the same
                // cause.
                var msg = "übergebener Datensatz null oder ohne Inhalt";
                log.Error("[DatensatzMvds] " + msg);
                // The parameter name satz in the ArgumentException tells callers which argument
                // failed; the constructor ends here and no object is handed out.
                throw new ArgumentException(msg, "satz");
            }
            // Array.Find returns the matching element, or default(VerfahrensKuerzel) when nothing
            // matches, and that result is compared with VerfahrensKuerzel.None. Example: ursprung
            // = ENA finds ENA, which differs from None, so the check passes and construction goes
            // on.
            if ((Array.Find(BekannteVerfahren, x => x == ursprung) == VerfahrensKuerzel.None))
            {
                var msg = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
                log.Error("[DatensatzMvds] " + msg);
                // Thrown with parameter name ursprung after the message has been logged, the same
                // way the blank-record case above is handled.
                throw new ArgumentException(msg, "ursprung");
            }

            // Satz and Ursprung are assigned only after both checks pass. Their setters are
            // private and are used only here, so the record text never changes afterwards and the
            // cached positions and Baustein objects cannot go stale.
            this.Satz = satz;
            this.Ursprung = ursprung;

        }

        /// <summary>
        /// getter Meldedatensatz
        /// </summary>
        public string Satz { get; private set; }

        /// <summary>
        /// getter Ursprung
        /// </summary>
        public VerfahrensKuerzel Ursprung { get; private set; }

        /// <summary>
        /// Feld-Spezifikationen
        /// </summary>
        /// FeldSpecifikationen des DatenBS MVDS
        /// <returns>Feldspezifikationen</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Describes 39 fields that together cover positions 1 to 245 with no gaps or overlaps:
            // each field starts one past the previous field's end, and RES2 ends at 245, the value
            // of BaseLength. Each key repeats the entry's kuerzel. Positions are 1-based and
            // inclusive, so a field is endPosition - startPosition + 1 characters wide; for
            // example, BBNRAB at 10 to 24 is 15 characters and FEKZ at 62 to 62 is one. The Typ
            // and Art values are carried as data; getField returns every field as trimmed text and
            // does not check them.
            return new Dictionary<string, FeldSpec>()
            {
                {
                    "KE",
                    new FeldSpec(
                        startPosition: 1,
                        endPosition: 4,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "KE",
                        langbezeichnung: "KENNUNG"
                        )
                }, {
                    "VF",
                    new FeldSpec(
                        startPosition: 5,
                        endPosition: 9,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "VF",
                        langbezeichnung: "VERFAHREN"
                        )
                }, {
                    "BBNRAB",
                    new FeldSpec(
                        startPosition: 10,
                        endPosition: 24,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "BBNRAB",
                        langbezeichnung: "BBNRABSENDER"
                        )
                }, {
                    "BBNREP",
                    new FeldSpec(
                        startPosition: 25,
                        endPosition: 39,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "BBNREP",
                        langbezeichnung: "BBNREMPFAENGER"
                        )
                }, {
                    "VERNR",
                    new FeldSpec(
                        startPosition: 40,
                        endPosition: 41,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "VERNR",
                        langbezeichnung: "VERSIONS-NR"
                        )
                }, {
                    "ED",
                    new FeldSpec(
                        startPosition: 42,
                        endPosition: 61,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "ED",
                        langbezeichnung: "DATUMERSTELLUNG"
                        )
                }, {
                    "FEKZ",
                    new FeldSpec(
                        startPosition: 62,
                        endPosition: 62,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "FEKZ",
                        langbezeichnung: "FEHLER-KENNZ"
                        )
                }, {
                    "FEAN",
                    new FeldSpec(
                        startPosition: 63,
                        endPosition: 63,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "FEAN",
                        langbezeichnung: "FEHLERANZAHL"
                        )
                }, {
                    "VSNRVFNR",
                    new FeldSpec(
                        startPosition: 64,
                        endPosition: 75,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "VSNRVFNR",
                        langbezeichnung: "VSNR-VFNR"
                        )
                }, {
                    "RES",
                    new FeldSpec(
                        startPosition: 76,
                        endPosition: 77,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "RES",
                        langbezeichnung: "RESERVE"
                        )
                }, {
                    "BBNRVU",
                    new FeldSpec(
                        startPosition: 78,
                        endPosition: 92,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "BBNRVU",
                        langbezeichnung: "BBNR-VU"
                        )
                }, {
                    "AZVU",
                    new FeldSpec(
                        startPosition: 93,
                        endPosition: 112,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Kannangabe,
                        kuerzel: "AZVU",
                        langbezeichnung: "AKTENZEICHENVERURSACHER"
                        )
                }, {
                    "BBNRKK",
                    new FeldSpec(
                        startPosition: 113,
                        endPosition: 127,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.MussangabeUnterBedingungen,
                        kuerzel: "BBNRKK",
                        langbezeichnung: "BBNR-KK"
                        )
                }, {
                    "AZKK",
                    new FeldSpec(
                        startPosition: 128,
                        endPosition: 147,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "AZKK",
                        langbezeichnung: "AKTENZEICHEN-KK"
                        )
                },
                {
                    "BBNRAS",
                    new FeldSpec(
                        startPosition: 148,
                        endPosition: 162,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.PflichtangabeSoweitBekannt,
                        kuerzel: "BBNRAS",
                        langbezeichnung: "BBNR-ABRECHNUNGSSTELLE"
                        )
                },
                {
                    "PERSGR",
                    new FeldSpec(
                        startPosition: 163,
                        endPosition: 165,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "PERSGR",
                        langbezeichnung: "PERSONENGRUPPE"
                        )
                },
                {
                    "GD",
                    new FeldSpec(
                        startPosition: 166,
                        endPosition: 167,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "GD",
                        langbezeichnung: "ABGABEGRUND"
                        )
                },
                {
                    "SASC",
                    new FeldSpec(
                        startPosition: 168,
                        endPosition: 170,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "SASC",
                        langbezeichnung: "STAATSANGEHOERIGKEITS-SC"
                        )
                },
                {
                    "BEAM",
                    new FeldSpec(
                        startPosition: 171,
                        endPosition: 171,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "BEAM",
                        langbezeichnung: "BEAMTENTAETIGKEIT"
                        )
                },
                {
                    "MONATBEG",
                    new FeldSpec(
                        startPosition: 172,
                        endPosition: 179,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MONATBEG",
                        langbezeichnung: "MELDEMONATBEGINN"
                        )
                },
                {
                    "MONATEND",
                    new FeldSpec(
                        startPosition: 180,
                        endPosition: 181,
                        fieldType: FeldSpec.Typ.Numerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MONATEND",
                        langbezeichnung: "MELDEMONATENDE"
                        )
                },
                {
                    "BBNRALT",
                    new FeldSpec(
                        startPosition: 182,
                        endPosition: 196,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.PflichtangabeSoweitBekannt,
                        kuerzel: "BBNRALT",
                        langbezeichnung: "BBNR-ALT"
                        )
                },
                {
                    "DSID",
                    new FeldSpec(
                        startPosition: 197,
                        endPosition: 216,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Kannangabe,
                        kuerzel: "DSID",
                        langbezeichnung: "DATENSATZ-ID"
                        )
                },
                {
                    "KENNZST",
                    new FeldSpec(
                        startPosition: 217,
                        endPosition: 217,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "KENNZST",
                        langbezeichnung: "KENNZSTORNO"
                        )
                }, {
                    "MMEN",
                    new FeldSpec(
                        startPosition: 218,
                        endPosition: 218,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMEN",
                        langbezeichnung: "MMGRUNDDATEN"
                        )
                }, {
                    "MMNA",
                    new FeldSpec(
                        startPosition: 219,
                        endPosition: 219,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMNA",
                        langbezeichnung: "MM-NAME"
                        )
                }, {
                    "MMGB",
                    new FeldSpec(
                        startPosition: 220,
                        endPosition: 220,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMGB",
                        langbezeichnung: "MM-GEBNAME"
                        )
                }, {
                    "MMAN",
                    new FeldSpec(
                        startPosition: 221,
                        endPosition: 221,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMAN",
                        langbezeichnung: "MM-ANSCHRIFT"
                        )
                }, {
                    "MMAG",
                    new FeldSpec(
                        startPosition: 222,
                        endPosition: 222,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMAG",
                        langbezeichnung: "MMARBEITGEBERANGABEN"
                        )
                }, {
                    "MMAB",
                    new FeldSpec(
                        startPosition: 223,
                        endPosition: 223,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMAB",
                        langbezeichnung: "MM-ABWEICHENDERBESCHAEFTIGUNGSORT"
                        )
                }, {
                    "MMFZ",
                    new FeldSpec(
                        startPosition: 224,
                        endPosition: 224,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMFZ",
                        langbezeichnung: "MMFEHLZEITEN"
                        )
                }, {
                    "MMSE",
                    new FeldSpec(
                        startPosition: 225,
                        endPosition: 225,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMSE",
                        langbezeichnung: "MMSTEUERPFLICHTIGERSONSTIGERBEZUG"
                        )
                }, {
                    "MMSB",
                    new FeldSpec(
                        startPosition: 226,
                        endPosition: 226,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMSB",
                        langbezeichnung: "MMSTEUERFREIEBEZUEGE"
                        )
                }, {
                    "MMAS",
                    new FeldSpec(
                        startPosition: 227,
                        endPosition: 227,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMAS",
                        langbezeichnung: "MMAUSBILDUNG"
                        )
                }, {
                    "MMZD",
                    new FeldSpec(
                        startPosition: 228,
                        endPosition: 228,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMZD",
                        langbezeichnung: "MMZUSATZDATEN"
                        )
                }, {
                    "MMNB",
                    new FeldSpec(
                        startPosition: 229,
                        endPosition: 229,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMNB",
                        langbezeichnung: "MMNEBENBESCHAEFTIGUNGARBEITSLOSE"
                        )
                }, {
                    "MMHA",
                    new FeldSpec(
                        startPosition: 230,
                        endPosition: 230,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMHA",
                        langbezeichnung: "MMHEIMARBEITER"
                        )
                }, {
                    "MMKE",
                    new FeldSpec(
                        startPosition: 231,
                        endPosition: 231,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "MMKE",
                        langbezeichnung: "MMKUENDIGUNGENTLASSUNG"
                        )
                }, {
                    "RES2",
                    new FeldSpec(
                        startPosition: 232,
                        endPosition: 245,
                        fieldType: FeldSpec.Typ.AlphaNumerisch,
                        art: FeldSpec.Art.Mussangabe,
                        kuerzel: "RES2",
                        langbezeichnung: "RESERVE"
                        )
                }
            };
        }

        /// <summary>
        /// Fehler-Spezifikationen
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Maps each error id to its description, and each key equals the fehlerId passed to
            // its constructor. Most entries name a fixed field through feldKuerzel, and
            // GetFehlerInfo then attaches that field's long name and current content. The last ten
            // entries have feldKuerzel null and pass their own langbezeichnung and art (one
            // FehlerArt.Hinweis, nine FehlerArt.Fehler), so they describe the record as a whole.
            // The table only supplies texts: nothing in this class evaluates the rules the
            // descriptions state, and ids not listed here are passed on to the Bausteine.
            return new Dictionary<string, FehlerSpezifikation>()
            {
                    {
                        "MVDS001",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS001",
                            feldKuerzel: "KE",
                            beschreibung: "Zulässig ist „MVDS“." )
                    }, {
                        "MVDSz03",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz03",
                            feldKuerzel: "KE",
                            beschreibung: "Zulässig sind im Feld VFMM im VOSZ nur die Werte „AGELE“ oder „ZSELE“." )
                    }, {
                        "MVDS910",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS910",
                            feldKuerzel: "KE",
                            beschreibung: "Zulässig ist nur die Datenlänge 245.")
                    },

                    {
                        "MVDS007",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS007",
                            feldKuerzel: "VF",
                            beschreibung: "Zulässig ist „ELENA“.")
                    },
                    {
                        "MVDS020",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS020",
                            feldKuerzel: "BBNRAB",
                            beschreibung: "Betriebsnummer ungültig nach Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV. ")
                    }, {
                        "MVDSz10",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz10",
                            feldKuerzel: "BBNRAB",
                            beschreibung: "Prüfung, ob es sich um eine zulässige Betriebsnummer handelt: Bei Dateien der Arbeitgeber (VFMM im VOSZ = „AGELE“ oder „AGENR“) muss es sich um eine Betriebsnummer eines Arbeitgebers / Rechenzentrums / Steuerberaters handeln.")
                    }, {
                        "MVDSz15",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz15",
                            feldKuerzel: "BBNRAB",
                            beschreibung: "Bei Meldungen ungleich Stornierungen der Arbeitgeber an die ZSS (VFMM im VOSZ = „AGELE“ oder „AGENR“) muss die BBNRAB gleich der BBNRAB im VOSZ sein.")
                    }, {
                        "MVDSz17",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz17",
                            feldKuerzel: "BBNRAB",
                            beschreibung: "Die Betriebsnummer für Zahlstellen von Versorgungsbezügen mit den ersten drei Stellen 106 – 108 sind nicht zulässig.") },

                    {
                        "MVDSz20",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz20",
                            feldKuerzel: "BBNREP",
                            beschreibung: "Zulässig ist die Betriebsnummer des Empfängers der Datei. Bei Dateien der Arbeitgeber (VFMM = „AGELE“ oder „AGENR“) muss es sich um die Betriebsnummer der ZSS (77772222) handeln.")
                    }, {
                        "MVDS040",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS040",
                            feldKuerzel: "VERNR",
                            beschreibung: "Zulässig sind nur numerische Zeichen. ")
                    }, {
                        "MVDS042",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS042",
                            feldKuerzel: "VERNR",
                            beschreibung: "Zulässig ist nur der Wert „02“ bis zur Bekanntgabe einer neuen Versionsnummer.")
                    },
                    {
                        "MVDS050",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS050",
                            feldKuerzel: "ED",
                            beschreibung: "Zulässig sind nur numerische Zeichen.")
                    }, {
                        "MVDS052",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS052",
                            feldKuerzel: "ED",
                            beschreibung: "Das Erstellungsdatum muss logisch richtig sein.")
                    }, {
                        "MVDS054",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS054",
                            feldKuerzel: "ED",
                            beschreibung: "Das Erstellungsdatum darf nicht größer als das Verarbeitungsdatum sein.")
                    }, {
                        "MVDS056",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS056",
                            feldKuerzel: "ED",
                            beschreibung: "Die Uhrzeit muss logisch richtig sein. ") },

                    {
                        "MVDS060",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS060",
                            feldKuerzel: "FEKZ",
                            beschreibung: "Zulässig sind nur numerische Zeichen.")
                    }, {
                        "MVDS064",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS064",
                            feldKuerzel: "FEKZ",
                            beschreibung: "Zulässig ist „0“, „1“ oder „3“.")
                    },
                    {
                        "MVDSz35",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz35",
                            feldKuerzel: "FEKZ",
                            beschreibung: "Bei Meldungen vom Arbeitgeber zur ZSS (VFMM im VOSZ = “AGELE“ oder „AGENR“) ist nur der Wert „0“ zulässig.")
                    },
                    {
                        "MVDS070",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS070",
                            feldKuerzel: "FEAN",
                            beschreibung: "Zulässig sind nur numerische Zeichen.")
                    }, {
                        "MVDS072",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS072",
                            feldKuerzel: "FEAN",
                            beschreibung: "Ist im Feld FEKZ der Wert „0“ angegeben, ist hier nur der Wert „0“ zulässig.")
                    }, {
                        "MVDSz50",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz50",
                            feldKuerzel: "FEAN",
                            beschreibung: "Ist im Feld FEKZ ein Wert größer „0“ angegeben, ist hier nur ein Wert von „1“ bis „9“ zulässig.")
                    }, {
                        "MVDSz52",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz52",
                            feldKuerzel: "FEAN",
                            beschreibung: "Zulässig ist nur die Zahl, die mit der Anzahl der gezählten Fehler im Datensatz übereinstimmt (maximal „9“).") },

                    {
                        "MVDS082",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS082",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Prüfung auf Vollständigkeit und zulässige Zeichen. " +
                                "Im numerischen Teil (Stellen 1-8 und 10-12) sind nur Ziffern und für den Anfangsbuchstaben des Namens (Stelle 9) nur ein Großbuchstabe (ohne Umlaute) zugelassen.") }, {
                        "MVDS084",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS084",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Die Bereichsnummer (Stellen 1-2) ist auf Zulässigkeit zu prüfen. " +
                                "Zulässig sind die Nummern „02“ - „04“, „08“ - „21“, „23“ - „26“, " +
                                "„28“, „29“, „38“, „39“, „42“ - „44“, „48“ - „61“, „63“ - „66“, " +
                                "„68“, „69“, „78“ - „82“ oder „89“.")
                    }, {
                        "MVDS086",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS086",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Das Geburtsdatum muss grundsätzlich logisch richtig sein. ")
                    }, {
                        "MVDS089",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS089",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Im Bestand der ZSS sind zu Qualitätssicherungszwecken " +
                                "Versicherungsnummern enthalten, die nicht mit Außenwirkung vergeben wurden. " +
                                "Die Verwendung dieser Versicherungsnummern ist im Meldeverfahren unzulässig. ")
                    }, {
                        "MVDS088",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS088",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Die letzte Ziffer der Versicherungsnummer ist die Prüfziffer; " +
                                "sie ist auf Richtigkeit zu prüfen. Die Prüfziffer der Versicherungsnummer wird wie folgt gebildet: " +
                                "[1] Der Buchstabe wird durch eine zweistellige Zahl ersetzt, welche die Position des Buchstabens im Alphabet (01 bis 26) kennzeichnet. " +
                                "[2] Die Ziffern der damit zwölfstelligen Nummer werden - an der ersten Stelle beginnend - mit den Faktoren " +
                                "2, 1, 2, 5, 7, 1, 2, 1, 2, 1, 2 und 1 multipliziert. " +
                                "[3] Von den Produkten werden die Quersummen gebildet. Die Quersummen werden addiert. Die Summe wird durch 10 dividiert. " +
                                "Der verbleibende Rest ist die Prüfziffer. " +
                                "[4] Die zweistellige Verschlüsselung des Buchstabens wird wieder durch den Buchstaben ersetzt; " +
                                "die Versicherungsnummer besteht damit aus elf Informationsstellen und einer Prüfziffer, zusammen zwölf Stellen.") },
                    {
                        "MVDS090",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS090",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Bei Meldungen zwischen Arbeitgeber und ZSS (VFMM im VOSZ = „AGELE“, „AGENR“, „ZSELE“ oder „ZSENR“) ist " +
                                "die Angabe einer Interimsversicherungsnummer (ITVSNR) unzulässig.")
                    },
                    {
                        "MVDSz80",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz80",
                            feldKuerzel: "VSNRVFNR",
                            beschreibung: "Versicherungsnummer ist totgelegt.")
                    },

                    {
                        "MVDS900",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS900",
                            feldKuerzel: "RESERVE",
                            beschreibung: "Zulässig ist nur die Grundstellung")
                    },

                    {
                        "MVDS142",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS142",
                            feldKuerzel: "BBNRVU",
                            beschreibung: "Betriebsnummer ungültig nach Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV. ")
                    }, {
                        "MVDS141",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS141",
                            feldKuerzel: "BBNRVU",
                            beschreibung: "Die ZSS hat zu Qualitätssicherungszwecken Betriebsnummern vergeben lassen, " +
                                "die nicht mit Außenwirkung vergeben wurden. " +
                                "Die Verwendung dieser Betriebsnummern ist im Meldeverfahren unzulässig.")
                    },
                    {
                        "MVDSz58",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz58",
                            feldKuerzel: "BBNRVU",
                            beschreibung: "Bei Meldungen ungleich Stornierungen (KENNZST = „N“) muss " +
                                "die Betriebsnummer in der Betriebsdatei der Bundesagentur für Arbeit enthalten sein.")
                    }, {
                        "MVDSz60",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz60",
                            feldKuerzel: "BBNRVU",
                            beschreibung: "Die Betriebsnummer für Zahlstellen von Versorgungsbezügen mit den ersten drei " +
                                "Stellen 106 – 108 sind nicht zulässig. ")
                    },

                    {
                        "MVDS178",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS178",
                            feldKuerzel: "BBNRKK",
                            beschreibung: "Grundstellung ist unzulässig, wenn Feld PERSONENGRUPPE ungleich „000“ oder „190“.")
                    }, {
                        "MVDS170",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS170",
                            feldKuerzel: "BBNRKK",
                            beschreibung: "Betriebsnummer ungültig nach Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV. ")
                    }, {
                        "MVDS171",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS171",
                            feldKuerzel: "BBNRKK",
                            beschreibung: "Die ZSS hat zu Qualitätssicherungszwecken Betriebsnummern vergeben lassen, " +
                                "die nicht mit Außenwirkung vergeben wurden. " +
                                "Die Verwendung dieser Betriebsnummern ist im Meldeverfahren unzulässig.")
                    },
                    {
                        "MVDS174",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS174",
                            feldKuerzel: "BBNRKK",
                            beschreibung: "Bei Meldungen der Arbeitgeber an die ZSS (VFMM im VOSZ = „AGELE“ oder „AGENR“) " +
                                "sind die Betriebsnummern „32023311“, „35382142“, „37912580“, „47056789“ und „15451439“ unzulässig.")
                    },

                    {
                        "MVDS190",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS190",
                            feldKuerzel: "BBNRAS",
                            beschreibung: "Betriebsnummer ungültig nach Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV. ")
                    }, {
                        "MVDS195",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS195",
                            feldKuerzel: "BBNRAS",
                            beschreibung: "Die ZSS hat zu Qualitätssicherungszwecken Betriebsnummern vergeben lassen, " +
                                "die nicht mit Außenwirkung vergeben wurden. " +
                                "Die Verwendung dieser Betriebsnummern ist im Meldeverfahren unzulässig.")
                    },

                    {
                        "MVDS200",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS200",
                            feldKuerzel: "PERSGR",
                            beschreibung: "Zulässig sind nur numerische Zeichen.")
                    }, {
                        "MVDS214",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS214",
                            feldKuerzel: "PERSGR",
                            beschreibung: "Grundstellung ist unzulässig, wenn kein Beamter (BEAM = „N“).")
                    },
                    {
                        "MVDS202",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS202",
                            feldKuerzel: "PERSGR",
                            beschreibung: "Wenn eine Personengruppe enthalten ist (PERSGR ungleich „000“), ist bei Meldungen zwischen dem Arbeitgeber und der ZSS (VFMM im VOSZ = „AGELE“, „AGENR“, „ZSELE“ oder „ZSENR“) " +
                                "in der Stelle 1 nur „1“ zulässig.")
                    }, {
                        "MVDS204",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS204",
                            feldKuerzel: "PERSGR",
                            beschreibung: "Außer der Grundstellung (Nullen) sind nur die " +
                                "Personengruppen der Anlage „Schlüsselzahlen für Personengruppen " +
                                "in den Meldungen nach der DEÜV“ (Anlage 2 des gemeinsame " +
                                "Rundschreibens DEÜV) zulässig. ")
                    }, {
                        "MVDS208",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS208",
                            feldKuerzel: "PERSGR",
                            beschreibung: "Bei Meldungen mit der Betriebsnummer des Verursachers (BBNRVU) in den ersten 3 Stellen = „985“ oder „987“ darf " +
                                "die PERSGR nur „102“, „103“, „107“ oder „111“ sein.")
                    }, {
                        "MVDS209",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS209",
                            feldKuerzel: "PERSGR",
                            beschreibung: "Bei Meldungen " +
                                "für in der Seefahrt beschäftigte Personen (PERSGR = „140“ - „143“ oder „149“) " +
                                "muss die Betriebsnummer des Verursachers (BBNRVU) in den ersten " +
                                "3 Stellen = „099“ oder „990“ - “992“ sein.")
                    },

                    {
                        "MVDS230",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS230",
                            feldKuerzel: "GD",
                            beschreibung: "Zulässig sind nur numerische Zeichen. ")
                    }, {
                        "MVDS231",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS231",
                            feldKuerzel: "GD",
                            beschreibung: "Bei Meldungen des Arbeitgebers (VFMM im VOSZ = „AGELE“ oder „AGENR“) an "+ 
                                "die ZSS sind die Abgabegründe „00“, „10“, „30“, „40“, „41“, „48“ , „49“ , „54“ und "+ 
                                "„69“ zulässig. ")
                    },

                    {
                        "MVDS600",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS600",
                            feldKuerzel: "BEAM",
                            beschreibung: "Zulässig sind nur „J“ oder „N“.")
                    },

                    {
                        "MVDS610",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS610",
                            feldKuerzel: "MONATBEG",
                            beschreibung: "Zulässig sind nur numerische Zeichen.")
                    }, {
                        "MVDS612",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS612",
                            feldKuerzel: "MONATBEG",
                            beschreibung: "Zulässig sind logisch richtige Datumsangaben.")
                    }, {
                        "MVDS614",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS614",
                            feldKuerzel: "MONATBEG",
                            beschreibung: "Der Meldemonat Beginn darf nicht vor dem 01.01.2010 liegen.")
                    }, {
                        "MVDS615",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS615",
                            feldKuerzel: "MONATBEG",
                            beschreibung: "Monat (jhjjmm) darf nicht mehr als einen Monat in der Zukunft liegen")
                    },

                    {
                        "MVDS620",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS620",
                            feldKuerzel: "MONATEND",
                            beschreibung: "Zulässig sind nur numerische Zeichen.")
                    }, {
                        "MVDS624",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS624",
                            feldKuerzel: "MONATEND",
                            beschreibung: "Zulässig sind nur die Ziffern „01“ bis „31“.")
                    }, {
                        "MVDS625",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS625",
                            feldKuerzel: "MONATEND",
                            beschreibung: "Der Wert darf nicht kleiner als der Wert im Feld MELDEMONAT BEGINN sein. (MONATBEG <= MONATEND).")
                    },


                    {
                        "MVDS635",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS635",
                            feldKuerzel: "BBNRALT",
                            beschreibung: "Die Betriebsnummer darf nicht identisch sein " +
                                "mit der Betriebsnummer im Feld BBNRVU.")
                    }, {
                        "MVDS630",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS630",
                            feldKuerzel: "BBNRALT",
                            beschreibung: "Betriebsnummer ungültig nach Ziffer 1.3.2.2 des gemeinsamen Rundschreibens DEÜV. ")
                    }, {
                        "MVDSz59",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz59",
                            feldKuerzel: "BBNRALT",
                            beschreibung: "Bei Meldungen ungleich Stornierungen (KENNZST = „N“) muss " +
                                "die Betriebsnummer in der Betriebsdatei der Bundesagentur für Arbeit enthalten sein.")
                    },

                    {
                        "MVDS640",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS640",
                            feldKuerzel: "KENNZST",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },


                        //Die DBEN wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBEN
                    {
                        "MVDS260",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS260",
                            feldKuerzel: "MMEN",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS262",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS262",
                            feldKuerzel: "MMEN",
                            beschreibung: "Zulässig ist „N“ nur wenn KENNZST = “J“ oder GD = “69“.")
                    },
                    {
                        "MVDS930",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS930",
                            feldKuerzel: "MMEN",
                            beschreibung: "Bei MMEN = „J“ muss der Datenbaustein-DBEN - Grunddaten vorhanden sein.")
                    },
                    {
                        "MVDS264",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS264",
                            feldKuerzel: "MMEN",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },

                        //Die DBNA wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBNA
                    {
                        "MVDS270",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS270",
                            feldKuerzel: "MMNA",
                            beschreibung: "Zulässig ist nur „J“.")
                    },
                    {
                        "MVDS931",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS931",
                            feldKuerzel: "MMNA",
                            beschreibung: "Bei MMNA = „J“ muss der Datenbaustein-DBNA - Name vorhanden sein.")
                    },

                        //Die DBGB wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBGB
                    {
                        "MVDS280",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS280",
                            feldKuerzel: "MMGB",
                            beschreibung: "Zulässig ist nur „J“.")
                    },
                    {
                        "MVDS932",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS932",
                            feldKuerzel: "MMGB",
                            beschreibung: "Bei MMGB = „J“ muss der Datenbaustein-DBGB – Geburtsangaben vorhanden sein.")
                    },


                        //Die DBAN wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBAN
                    {
                        "MVDS290",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS290",
                            feldKuerzel: "MMAN",
                            beschreibung: "Zulässig ist nur „J“.")
                    },
                    {
                        "MVDS933",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS933",
                            feldKuerzel: "MMAN",
                            beschreibung: "Bei MMAN = „J“ muss der Datenbaustein-DBAN - Anschrift vorhanden sein.")
                    },


                        //Die DBAG wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBAG
                    {
                        "MVDS650",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS650",
                            feldKuerzel: "MMAG",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS651",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS651",
                            feldKuerzel: "MMAG",
                            beschreibung: "Zulässig ist „N“ nur wenn KENNZST = “J“ oder GD = “69“")
                    },
                    {
                        "MVDS652",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS652",
                            feldKuerzel: "MMAG",
                            beschreibung: "Bei MMAG = „J“ muss der Datenbaustein-DBAG – Arbeitgeberangaben vorhanden sein.")
                    },
                    {
                        "MVDS654",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS654",
                            feldKuerzel: "MMAG",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBAB wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBAB
                    {
                        "MVDS660",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS660",
                            feldKuerzel: "MMAB",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS662",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS662",
                            feldKuerzel: "MMAB",
                            beschreibung: "Bei MMAB = „J“ muss der Datenbaustein-DBAB – abweichender Beschäftigungsort vorhanden sein.")
                    },
                    {
                        "MVDS664",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS664",
                            feldKuerzel: "MMAB",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBFZ wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBFZ
                    {
                        "MVDS670",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS670",
                            feldKuerzel: "MMFZ",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS672",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS672",
                            feldKuerzel: "MMFZ",
                            beschreibung: "Bei MMFZ = „J“ muss der Datenbaustein-DBFZ – Fehlzeiten vorhanden sein.")
                    },
                    {
                        "MVDS674",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS674",
                            feldKuerzel: "MMFZ",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBSE wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBSE
                    {
                        "MVDS680",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS680",
                            feldKuerzel: "MMSE",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS682",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS682",
                            feldKuerzel: "MMSE",
                            beschreibung: "Bei MMSE = „J“ muss der Datenbaustein-DBSE – steuerpflichtiger sonstiger Bezug vorhanden sein.")
                    },
                    {
                        "MVDS684",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS684",
                            feldKuerzel: "MMSE",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBSB wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBSB
                    {
                        "MVDS690",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS690",
                            feldKuerzel: "MMSB",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS692",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS692",
                            feldKuerzel: "MMSB",
                            beschreibung: "Bei MMSB = „J“ muss der Datenbaustein-DBSB – Steuerfreie Bezüge vorhanden sein.")
                    },
                    {
                        "MVDS694",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS694",
                            feldKuerzel: "MMSB",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBAS wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBAS
                    {
                        "MVDS700",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS700",
                            feldKuerzel: "MMAS",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS702",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS702",
                            feldKuerzel: "MMAS",
                            beschreibung: "Bei MMAS = „J“ muss der Datenbaustein-DBAS – Ausbildung vorhanden sein.")
                    },
                    {
                        "MVDS704",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS704",
                            feldKuerzel: "MMAS",
                            beschreibung: "Wenn GD ungleich „69“ und KENNZST = „N“, dann ist bei PERSGR = 102 nur „J“ zulässig.")
                    },


                        //Die DBZD wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBZD
                    {
                        "MVDS710",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS710",
                            feldKuerzel: "MMZD",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS712",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS712",
                            feldKuerzel: "MMZD",
                            beschreibung: "Bei MMZD = „J“ muss der Datenbaustein-DBZD – Zusatzdaten vorhanden sein.")
                    },
                    {
                        "MVDS714",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS714",
                            feldKuerzel: "MMZD",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBNB wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBNB
                    {
                        "MVDS720",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS720",
                            feldKuerzel: "MMNB",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS722",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS722",
                            feldKuerzel: "MMNB",
                            beschreibung: "Bei MMNB = „J“ muss der Datenbaustein-DBNB – Nebenbeschäftigung Arbeitslose vorhanden sein.")
                    },
                    {
                        "MVDS724",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS724",
                            feldKuerzel: "MMNB",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBHA wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBHA
                    {
                        "MVDS730",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS730",
                            feldKuerzel: "MMHA",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS732",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS732",
                            feldKuerzel: "MMHA",
                            beschreibung: "Bei MMHA = „J“ muss der Datenbaustein-DBHA – Heimarbeiter vorhanden sein.")
                    },
                    {
                        "MVDS734",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS734",
                            feldKuerzel: "MMHA",
                            beschreibung: "Bei GD = “69“ ist nur „N“ zulässig.")
                    },


                        //Die DBKE wird auf Vorhandensein geprüft, zusätzlich auf Fehler innerhalb der DBKE
                    {
                        "MVDS740",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS740",
                            feldKuerzel: "MMKE",
                            beschreibung: "Zulässig ist „N“ oder „J“.")
                    },
                    {
                        "MVDS742",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS742",
                            feldKuerzel: "MMKE",
                            beschreibung: "Bei MMKE = „J“ muss der Datenbaustein-DBKE – " +
                                "Kündigung/Entlassung vorhanden sein.")
                    },
                    {
                        "MVDS744",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS744",
                            feldKuerzel: "MMKE",
                            beschreibung: "Bei GD = “69“ ist, wenn es sich nicht um eine Stornierung handelt (KENNZST = „N“) " +
                                "nur „J“ zulässig.")
                    },
                    {
                        "MVDS746",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS746",
                            feldKuerzel: "MMKE",
                            beschreibung: "Bei GD ungleich “69“ ist " +
                                "nur “N“ zulässig.")
                    },

                    {
                        "MVDS901",
                        new FehlerSpezifikation(
                            fehlerId: "MVDS901",
                            feldKuerzel: "RESERVE",
                            beschreibung: "Zulässig ist nur die Grundstellung.")
                    },

                    // Hinweise
                    {
                        "MVDSH00",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSH00",
                            feldKuerzel: null,
                            langbezeichnung: "MVDS wurde mit stillgelegter VSNR oder VFNR gemeldet",
                            beschreibung: "Der MVDS wurde mit einer stillgelegten Versicherungs- oder Verfahrensnummer gemeldet. Bitte "+
                            "ermitteln Sie die aktuelle Nummer mit dem Datensatz DSVV.",
                            art: FehlerArt.Hinweis)
                    },

                    // Fehlermeldungen
                    {
                        "DBVRz02",
                        new FehlerSpezifikation(
                            fehlerId: "DBVRz02",
                            feldKuerzel: null,
                            langbezeichnung: "Personenbezogene Daten sind unplausibel",
                            beschreibung: "Es handelt sich offensichtlich um Testdaten. Die Bearbeitung des " +
                                "Prüffalls wurde vom zuständigen Rentenversicherungsträger abgewiesen.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz81",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz81",
                            feldKuerzel: null,
                            langbezeichnung: "MVDS-Kündigung/Entlassung mit aktuellerem Datum vorhanden",
                            beschreibung: "Für diesen Beschäftigten ist bereits ein MVDS-Kündigung/Entlassung mit aktuellerem " +
                            "Meldezeitraum bei der ZSS gespeichert.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz82",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz82",
                            feldKuerzel: null,
                            langbezeichnung: "Kein MVDS-Entgelt mit Zeitraum zum MVDS-Kündigung/Entlassung",
                            beschreibung: "Der gemeldete MVDS-Kündigung/Entlassung kann keinem durch einen MVDS-Entgelt " +
                            "gemeldetem Beschäftigungszeitraum zugeordnet werden, weil für den Zeitraum des " +
                            "MVDS-Kündigung/Entlassung kein MVDS-Entgelt in der ZSS gespeichert ist.\n" +
                            "Die Ursachen können sein, dass der gemeldete Zeitraum des MVDS-Kündigung/Entlassung falsch " +
                            "angegeben wurde, da dieser nicht innerhalb eines gemeldeten Beschäftigungszeitraums liegt " +
                            "oder vor dem Senden des MVDS-Kündigung/Entlassung noch kein MVDS-Entgelt mit einer Anmeldung " +
                            "(Grund 10) des Beschäftigungs-verhältnisses gemeldet wurde.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz90",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz90",
                            feldKuerzel: null,
                            langbezeichnung: "MVDS für Person, Meldezeitraum und BBNRVU schon vorhanden",
                            beschreibung: "Für jeden Beschäftigen darf pro Arbeitgeber und Meldezeitraum grundsätzlich " +
                            "nur ein MVDS-Entgelt gemeldet werden.\n" +
                            "Die Meldung einer geringfügig entlohnten Beschäftigung " +
                            "(Personengruppe 109 oder 190) ist neben einer mehr als geringfügigen " +
                            "Beschäftigung in bestimmten Fällen zulässig.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz91",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz91",
                            feldKuerzel: null,
                            langbezeichnung: "Zur Stornierung ist kein entsprechender MVDS vorhanden",
                            beschreibung: "Die Stornierung des MVDS konnte nicht durchgeführt werden, " +
                            "weil kein entsprechender MVDS in der ZSS gespeichert ist. Bitte prüfen Sie, " +
                            "ob die ursprüngliche Meldung eventuell als Fehler abgewiesen wurde.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz96",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz96",
                            feldKuerzel: null,
                            langbezeichnung: "Die persönlichen Daten passen nicht zur VSNR",
                            beschreibung: "Die mit dem Datensatz MVDS übermittelten persönlichen Daten (Name, Vorname, " +
                            "Geburtsname, Geburtsort, Anschrift) stimmen nicht mit den im Stammsatzbestand der Datenstelle " +
                            "der Träger der Rentenversicherung gespeicherten Daten überein. Bitte überprüfen sie die " +
                            "persönlichen Daten anhand amtlicher Unterlagen.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz97",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz97",
                            feldKuerzel: null,
                            langbezeichnung: "VSNR ist stillgelegt ohne Verweis auf aktuelle VSNR",
                            beschreibung: "Die Versicherungs- oder Verfahrensnummer ist ohne Verweis auf eine aktuelle Nummer stillgelegt. Bitte ermitteln Sie "+
                            "die aktuelle Versicherungs- oder Verfahrensnummer mit dem Datensatz DSVV.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz98",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz98",
                            feldKuerzel: null,
                            langbezeichnung: "VSNR ist nicht im Stammsatzbestand der DSRV vorhanden",
                            beschreibung: "Die Versicherungs- oder Verfahrensnummer ist nicht im Stammsatzbestand der Datenstelle der Träger der " +
                            "Rentenversicherung vorhanden. Bitte ermitteln Sie die aktuelle Versicherungs- oder Verfahrensnummer mit dem Datensatz DSVV.",
                            art: FehlerArt.Fehler)
                    },
                    {
                        "MVDSz99",
                        new FehlerSpezifikation(
                            fehlerId: "MVDSz99",
                            feldKuerzel: null,
                            langbezeichnung: "VSNR ist nicht mehr zulässig",
                            beschreibung: "Die Versicherungs- oder Verfahrensnummer wurde gesperrt und darf nicht mehr verwendet werden. Bitte "+
                            "ermitteln Sie die aktuelle Versicherungs- oder Verfahrensnummer mit dem Datensatz DSVV.",
                            art: FehlerArt.Fehler)
                    }
            };
        }

        /// <summary>
        /// Diese Methode sucht eine Fehlerbeschreibung anhand einer FehlerId
        /// </summary>
        /// <param name="fehlerId">Id des Fehlers (z.B. "MVDS001")</param>
        /// <returns>Fehlerbeschreibung per FehlerInfo</returns>
        /// <remarks>Rückgabe FehlerInfo oder null bei nicht gefunden</remarks>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            // The table lookup runs inside a try whose catch discards every exception, so no
            // failure in this block reaches the caller. Examples are a null fehlerId rejected by
            // TryGetValue, a feldKuerzel that is not a key in fieldSpec, or a Satz too short to
            // read the field. Control then falls through to the Baustein search below as if the id
            // were unknown.
            try
            {
                FehlerSpezifikation specMvds;
                // TryGetValue leaves specMvds null for an unknown id, and that sends the ids owned
                // by the Bausteine to the chain below. The dictionary uses the default string
                // comparer, so matching is ordinal and case-sensitive: MVDS001 is found, mvds001
                // is not.
                fehlerSpez.TryGetValue(fehlerId, out specMvds);

                //Prüfungen für MVDS-Satz
                if (specMvds != null)
                {
                    // These two stay null for record-level entries whose feldKuerzel is null or
                    // blank, so the FehlerInfo then carries no field name and no field content.
                    string feldLangBezeichnung = null;
                    string feld = null;

                    if (!string.IsNullOrWhiteSpace(specMvds.FeldKuerzel))
                    {
                        // Example: MVDS020 has feldKuerzel BBNRAB, so the long name BBNRABSENDER
                        // is taken from fieldSpec. The indexer throws for a short code not in
                        // fieldSpec, and the catch below absorbs that.
                        feldLangBezeichnung = fieldSpec[specMvds.FeldKuerzel].Langbezeichnung;
                        // Reads the current trimmed text of the field from Satz; for BBNRAB that
                        // is positions 10 to 24. A blank field comes back as an empty string, not
                        // null.
                        feld = GetFieldByKurzBezeichnung(specMvds.FeldKuerzel);
                    }

                    // A hit in fehlerSpez returns here and the Baustein chain is skipped, so a
                    // Baustein can never override an id that this table defines. datenbaustein is
                    // always MVDS, including for the record-level ids, and kuerzel echoes the
                    // requested id, which equals the table key.
                    return new FehlerInfo(
                        art: specMvds.Art,
                        datenbaustein: "MVDS",
                        feldLangBezeichnung: feldLangBezeichnung,
                        beschreibung: specMvds.Beschreibung,
                        kuerzel: fehlerId,
                        feldInhalt: feld,
                        bearbeitungsHinweis: specMvds.BearbeitungsHinweis);
                }
            }
            catch
            {
                // übersetzten Fehlerbeschreibungen sind nicht verfügbar
            }

            // Prüfungen für Bausteine starten
            FehlerInfo fehlerInfo = null;

            // Reached when the id is unknown to fehlerSpez or when the lookup threw. Each block
            // asks one Baustein, and only while nothing has been found yet, so the first Baustein
            // whose table knows the id wins; the order is alphabetical by code, DBAB first and
            // DBZD last, and DBFE blocks are not asked. Reading the property both tests presence
            // and performs the lazy creation that fills the backing field used on the next line,
            // so the field must not be read before the property.
            if (fehlerInfo == null
                && this.DatenbausteinDbab != null)
            {
                // This code is outside the try, so exceptions from a Baustein's own GetFehlerInfo,
                // or an EveException from reading a flag in too short a Satz, reach the caller.
                fehlerInfo = datenbausteinDbab_.GetFehlerInfo(fehlerId);
            }
            // Asked only if DBAB is absent or did not know the id. The presence test reads flag
            // MMAG at position 222 and may create the DBAG object as a side effect.
            if (fehlerInfo == null
                && this.DatenbausteinDbag != null)
            {
                fehlerInfo = datenbausteinDbag_.GetFehlerInfo(fehlerId);
            }
            // Next comes DBAN, gated by flag MMAN at position 221. A null from the previous
            // Baustein means that Baustein does not know the id.
            if (fehlerInfo == null
                && this.DatenbausteinDban != null)
            {
                fehlerInfo = datenbausteinDban_.GetFehlerInfo(fehlerId);
            }
            // DBAS is asked when MMAS at position 227 is J and its code was found after
            // BaseLength; otherwise the property returns null and the block is skipped.
            if (fehlerInfo == null
                && this.DatenbausteinDbas != null)
            {
                fehlerInfo = datenbausteinDbas_.GetFehlerInfo(fehlerId);
            }
            // DBEN, gated by MMEN at position 218. A flag of J without a DBEN code in the text
            // leaves the property null, so that Baustein is silently skipped.
            if (fehlerInfo == null
                && this.DatenbausteinDben != null)
            {
                fehlerInfo = datenbausteinDben_.GetFehlerInfo(fehlerId);
            }
            // DBFZ, gated by MMFZ at position 224.
            if (fehlerInfo == null
                && this.DatenbausteinDbfz != null)
            {
                fehlerInfo = datenbausteinDbfz_.GetFehlerInfo(fehlerId);
            }
            // DBGB, gated by MMGB at position 220.
            if (fehlerInfo == null
                && this.DatenbausteinDbgb != null)
            {
                fehlerInfo = datenbausteinDbgb_.GetFehlerInfo(fehlerId);
            }
            // DBHA, gated by MMHA at position 230.
            if (fehlerInfo == null
                && this.DatenbausteinDbha != null)
            {
                fehlerInfo = datenbausteinDbha_.GetFehlerInfo(fehlerId);
            }
            // DBKE, gated by MMKE at position 231.
            if (fehlerInfo == null
                && this.DatenbausteinDbke != null)
            {
                fehlerInfo = datenbausteinDbke_.GetFehlerInfo(fehlerId);
            }
            // DBNA, gated by MMNA at position 219.
            if (fehlerInfo == null
                && this.DatenbausteinDbna != null)
            {
                fehlerInfo = datenbausteinDbna_.GetFehlerInfo(fehlerId);
            }
            // DBNB, gated by MMNB at position 229.
            if (fehlerInfo == null
                && this.DatenbausteinDbnb != null)
            {
                fehlerInfo = datenbausteinDbnb_.GetFehlerInfo(fehlerId);
            }
            // DBSB, gated by MMSB at position 226.
            if (fehlerInfo == null
                && this.DatenbausteinDbsb != null)
            {
                fehlerInfo = datenbausteinDbsb_.GetFehlerInfo(fehlerId);
            }
            // DBSE, gated by MMSE at position 225.
            if (fehlerInfo == null
                && this.DatenbausteinDbse != null)
            {
                fehlerInfo = datenbausteinDbse_.GetFehlerInfo(fehlerId);
            }
            // DBZD is the last Baustein tried; if it is absent or does not know the id either, the
            // method returns null, which is the documented result for an id nobody knows.
            if (fehlerInfo == null
                && this.DatenbausteinDbzd != null)
            {
                fehlerInfo = datenbausteinDbzd_.GetFehlerInfo(fehlerId);
            }
            // Prüfungen für Bausteine beenden

            return fehlerInfo;
        }

        /// <summary>
        /// Length of the fixed part: 245 equals the end position of RES2, the last field in
        /// fieldSpec. Used as a 0-based start index for IndexOf, it points at the first character
        /// after the fixed part (1-based position 246), so Baustein codes are never matched inside
        /// the fixed fields, even when a field happens to contain text such as DBFE.
        /// </summary>
        static private int BaseLength { get { return 245; } }

        /// <summary>
        /// Liest anhand der Feldspezifikation das Feld aus.
        /// </summary>
        /// <param name="startPos">Startposition im Datenstz</param>
        /// <param name="endPos">Endposition im Datensatz</param>
        /// <returns>Inhalt des Feldes</returns>
        private string getField(int startPos, int endPos)
        {
            // Positions are 1-based and inclusive, as in fieldSpec. This check and the two below
            // throw EveException, which the public getters log and wrap once more.
            if (startPos < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            // startPos equal to endPos is allowed and reads a single character, as for the
            // one-character flags such as MMEN at 218 to 218.
            if (startPos > endPos)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // endPos may equal Satz.Length, which reads up to the last character. Example: reading
            // RES2 (232 to 245) needs a Satz of at least 245 characters, and a 240-character Satz
            // throws here.
            if (endPos > this.Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Converts to 0-based: start index startPos - 1, length endPos - startPos + 1.
            // Example: ED at 42 to 61 becomes Substring(41, 20). Trim removes leading and trailing
            // whitespace, so an all-blank field returns an empty string and padded values lose
            // their padding before any comparison.
            return this.Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
        }

        /// <summary>
        /// Liest anhand der Feldspezifikation das Feld aus (siehe Feldspezifikationen).
        /// </summary>
        /// <param name="kurzBezeichnung">eindeutiges Feldkürzel</param>
        /// <returns>inhalt des Feldes</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // The Dictionary indexer throws KeyNotFoundException for an unknown short code. The
            // public getters catch that and rethrow it wrapped in EveException with the property
            // name in the log entry.
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            // The start and end positions come straight from the spec, so a change to a field's
            // position in GetFieldSpecifications changes what every getter and GetFehlerInfo read.
            return getField(startPos: spec.StartPos, endPos: spec.EndPos);
        }

        #region Datenbausteine-Positiionen-Schlange
        /// <summary>
        /// Lazily computed list of DBFE start indexes, shared by AnzahlDatenbausteineDbfe,
        /// DatenbausteineDbfe, Fehler and Datenbausteine.
        /// </summary>
        private int[] DbfePositions
        {
            get
            {
                // The scan runs only on first access; the array is then reused for the lifetime of
                // the instance.
                if (dbfePositions_ == null)
                {
                    var ss = new List<int>();
                    // Scans only the text after BaseLength. Each hit at index p is recorded, and
                    // the next search starts at p + 10, past the start of the block just found.
                    // IndexOf returns -1 when nothing is left, which fails the posi >= BaseLength
                    // test and ends the loop. Example: blocks at 300 and 400 are found by
                    // searching from 245 (finds 300), then from 310 (finds 400), then from 410
                    // (none). A Satz shorter than 245 characters makes the first IndexOf throw
                    // ArgumentOutOfRangeException.
                    for (int posi = this.Satz.IndexOf("DBFE",
                        BaseLength);
                        posi >= BaseLength;
                        posi += 10, posi = this.Satz.IndexOf("DBFE", posi)
                        )
                    {
                        // Each stored value is the 0-based index of the D of DBFE, and the values
                        // are kept in ascending file order.
                        ss.Add(posi);
                    }

                    // Stored even when empty, so a record without DBFE blocks does not rescan on
                    // every access.
                    dbfePositions_ = ss.ToArray();
                }
                return dbfePositions_;
            }
        }
        #endregion

        #region Nachgelagerte Datenbausteine
        /// <summary>
        /// AnzahlDatenbausteineDbfe
        /// </summary>
        public int AnzahlDatenbausteineDbfe { get { return DbfePositions.Length; } }

        /// <summary>
        /// getter Datenbausteine DBFE
        /// </summary>
        public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
        {
            // Builds new DatenbausteinDbfe objects on every access, each given this record and its
            // start index. Unlike the single Bausteine they are not cached, so two reads give
            // equal data but different instances.
            get
            {
                var dbfes = new DatenbausteinDbfe[AnzahlDatenbausteineDbfe];
                // AnzahlDatenbausteineDbfe is read again on each pass but returns only the length
                // of the cached array, so the scan itself is not repeated.
                for (int i = 0; i < AnzahlDatenbausteineDbfe; i++)
                {
                    dbfes[i] = new DatenbausteinDbfe(this, DbfePositions[i]);
                }
                // An array typed as IEnumerable; because each access builds a new array, changes a
                // caller makes to it do not affect later reads.
                return dbfes;
            }
        }

        /// <summary>
        /// getter Datenbaustein DBEN
        /// </summary>
        public DatenbausteinDben DatenbausteinDben
        {
            // Searches only when MMEN (position 218) reads J or j and nothing is cached yet;
            // otherwise it returns the cached object or null.
            get
            {
                if (this.IstDatenbausteinDbenVorhanden && this.datenbausteinDben_ == null)
                {
                    // Finds the first DBEN at or after index 245. If the code is absent, IndexOf
                    // returns -1, the field stays null, and the next access searches again.
                    var start = this.Satz.IndexOf("DBEN", BaseLength);
                    if (start >= BaseLength)
                    {
                        // The Baustein gets its parent record and the 0-based index of its code,
                        // from which it presumably reads its own fields relative to that start.
                        this.datenbausteinDben_ = new DatenbausteinDben(this, start);
                    }
                }
                return this.datenbausteinDben_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBNA
        /// </summary>
        public DatenbausteinDbna DatenbausteinDbna
        {
            // Same pattern for DBNA with flag MMNA at position 219; the flag is read on every
            // access, even when an object is already cached.
            get
            {
                if (this.IstDatenbausteinDbnaVorhanden && this.datenbausteinDbna_ == null)
                {
                    // Only the first DBNA after BaseLength is used; a second occurrence is
                    // ignored.
                    var start = this.Satz.IndexOf("DBNA", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbna_ = new DatenbausteinDbna(this, start);
                    }
                }
                // Null when MMNA is not J or when no DBNA code follows the fixed part.
                return this.datenbausteinDbna_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBGB
        /// </summary>
        public DatenbausteinDbgb DatenbausteinDbgb
        {
            // DBGB, gated by MMGB at position 220.
            get
            {
                if (this.IstDatenbausteinDbgbVorhanden && this.datenbausteinDbgb_ == null)
                {
                    // If DBGB is missing from the text despite MMGB = J, this search is repeated
                    // on every access because the cache stays null.
                    var start = this.Satz.IndexOf("DBGB", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbgb_ = new DatenbausteinDbgb(this, start);
                    }
                }
                return this.datenbausteinDbgb_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBAN
        /// </summary>
        public DatenbausteinDban DatenbausteinDban
        {
            // DBAN, gated by MMAN at position 221.
            get
            {
                if (this.IstDatenbausteinDbanVorhanden && this.datenbausteinDban_ == null)
                {
                    // The search starts at BaseLength, so text such as DBAN inside a fixed field,
                    // for example an Aktenzeichen, is never taken as the block start.
                    var start = this.Satz.IndexOf("DBAN", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDban_ = new DatenbausteinDban(this, start);
                    }
                }
                return this.datenbausteinDban_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBAG
        /// </summary>
        public DatenbausteinDbag DatenbausteinDbag
        {
            // DBAG, gated by MMAG at position 222.
            get
            {
                if (this.IstDatenbausteinDbagVorhanden && this.datenbausteinDbag_ == null)
                {
                    var start = this.Satz.IndexOf("DBAG", BaseLength);
                    if (start >= BaseLength)
                    {
                        // Created once; because Satz cannot change, the cached object stays valid
                        // for the instance's lifetime.
                        this.datenbausteinDbag_ = new DatenbausteinDbag(this, start);
                    }
                }
                return this.datenbausteinDbag_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBAB
        /// </summary>
        public DatenbausteinDbab DatenbausteinDbab
        {
            // DBAB, gated by MMAB at position 223.
            get
            {
                if (this.IstDatenbausteinDbabVorhanden && this.datenbausteinDbab_ == null)
                {
                    // The first Baustein asked in GetFehlerInfo, so this search often runs during
                    // error lookup.
                    var start = this.Satz.IndexOf("DBAB", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbab_ = new DatenbausteinDbab(this, start);
                    }
                }
                return this.datenbausteinDbab_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBFZ
        /// </summary>
        public DatenbausteinDbfz DatenbausteinDbfz
        {
            // DBFZ, gated by MMFZ at position 224.
            get
            {
                if (this.IstDatenbausteinDbfzVorhanden && this.datenbausteinDbfz_ == null)
                {
                    // As with the others, a Satz shorter than 245 characters but long enough to
                    // read the flag makes this IndexOf throw ArgumentOutOfRangeException.
                    var start = this.Satz.IndexOf("DBFZ", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbfz_ = new DatenbausteinDbfz(this, start);
                    }
                }
                return this.datenbausteinDbfz_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBSE
        /// </summary>
        public DatenbausteinDbse DatenbausteinDbse
        {
            // DBSE, gated by MMSE at position 225.
            get
            {
                if (this.IstDatenbausteinDbseVorhanden && this.datenbausteinDbse_ == null)
                {
                    var start = this.Satz.IndexOf("DBSE", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbse_ = new DatenbausteinDbse(this, start);
                    }
                }
                return this.datenbausteinDbse_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBSB
        /// </summary>
        public DatenbausteinDbsb DatenbausteinDbsb
        {
            // DBSB, gated by MMSB at position 226.
            get
            {
                if (this.IstDatenbausteinDbsbVorhanden && this.datenbausteinDbsb_ == null)
                {
                    var start = this.Satz.IndexOf("DBSB", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbsb_ = new DatenbausteinDbsb(this, start);
                    }
                }
                return this.datenbausteinDbsb_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBAS
        /// </summary>
        public DatenbausteinDbas DatenbausteinDbas
        {
            // DBAS, gated by MMAS at position 227.
            get
            {
                if (this.IstDatenbausteinDbasVorhanden && this.datenbausteinDbas_ == null)
                {
                    var start = this.Satz.IndexOf("DBAS", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbas_ = new DatenbausteinDbas(this, start);
                    }
                }
                return this.datenbausteinDbas_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBZD
        /// </summary>
        public DatenbausteinDbzd DatenbausteinDbzd
        {
            // DBZD, gated by MMZD at position 228.
            get
            {
                if (this.IstDatenbausteinDbzdVorhanden && this.datenbausteinDbzd_ == null)
                {
                    var start = this.Satz.IndexOf("DBZD", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbzd_ = new DatenbausteinDbzd(this, start);
                    }
                }
                return this.datenbausteinDbzd_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBNB
        /// </summary>
        public DatenbausteinDbnb DatenbausteinDbnb
        {
            // DBNB, gated by MMNB at position 229.
            get
            {
                if (this.IstDatenbausteinDbnbVorhanden && this.datenbausteinDbnb_ == null)
                {
                    var start = this.Satz.IndexOf("DBNB", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbnb_ = new DatenbausteinDbnb(this, start);
                    }
                }
                return this.datenbausteinDbnb_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBHA
        /// </summary>
        public DatenbausteinDbha DatenbausteinDbha
        {
            // DBHA, gated by MMHA at position 230.
            get
            {
                if (this.IstDatenbausteinDbhaVorhanden && this.datenbausteinDbha_ == null)
                {
                    var start = this.Satz.IndexOf("DBHA", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbha_ = new DatenbausteinDbha(this, start);
                    }
                }
                return this.datenbausteinDbha_;
            }
        }
        /// <summary>
        /// getter Datenbaustein DBKE
        /// </summary>
        public DatenbausteinDbke DatenbausteinDbke
        {
            // DBKE, gated by MMKE at position 231, the last flag before the RES2 reserve field.
            get
            {
                if (this.IstDatenbausteinDbkeVorhanden && this.datenbausteinDbke_ == null)
                {
                    var start = this.Satz.IndexOf("DBKE", BaseLength);
                    if (start >= BaseLength)
                    {
                        this.datenbausteinDbke_ = new DatenbausteinDbke(this, start);
                    }
                }
                return this.datenbausteinDbke_;
            }
        }

        #endregion

        #region Felder außerhalb Bausteinspezifikationen
        /// <summary>
        /// getter Kennung
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    // KE, positions 1 to 4, AlphaNumerisch, Mussangabe. fehlerSpez ties MVDS001,
                    // MVDSz03 and MVDS910 to this field. The value is returned as trimmed text
                    // without checking it.
                    return this.GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatensatzMvds.Kennung] " + msg, ex);
                    // Any failure, such as KeyNotFoundException or the EveException from getField,
                    // is logged with the property name and rethrown as a new EveException that
                    // wraps the original, so callers deal with one exception type. Every getter
                    // below repeats this pattern except Version.
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter Verfahren
        /// </summary>
        public string Verfahren
        {
            get
            {
                try
                {
                    // VF, positions 5 to 9, AlphaNumerisch, Mussangabe; fehlerSpez ties MVDS007 to
                    // it. Nothing here compares it with Ursprung.
                    return this.GetFieldByKurzBezeichnung("VF");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Verfahren'";
                    log.Error("[DatensatzMvds.Verfahren] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter BetriebsNrAbsender
        /// </summary>
        public string BetriebsNrAbsender
        {
            get
            {
                try
                {
                    // BBNRAB, positions 10 to 24 (15 characters), AlphaNumerisch, Mussangabe;
                    // error ids MVDS020, MVDSz10, MVDSz15 and MVDSz17 refer to it. Trailing blanks
                    // of a shorter number are removed by Trim.
                    return this.GetFieldByKurzBezeichnung("BBNRAB");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";
                    log.Error("[DatensatzMvds.BetriebsNrAbsender] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter BetriebsNrEmpfaenger
        /// </summary>
        public string BetriebsNrEmpfaenger
        {
            get
            {
                try
                {
                    // BBNREP, positions 25 to 39 (15 characters), AlphaNumerisch, Mussangabe;
                    // error id MVDSz20 refers to it.
                    return this.GetFieldByKurzBezeichnung("BBNREP");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
                    log.Error("[DatensatzMvds.BetriebsNrEmpfaenger] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter VersionsNr
        /// </summary>
        public string VersionsNr
        {
            get
            {
                try
                {
                    // VERNR, positions 40 to 41, typed Numerisch but returned as text; MVDS040 and
                    // MVDS042 refer to it. Version converts this value to a number.
                    return this.GetFieldByKurzBezeichnung("VERNR");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VersionsNr'";
                    log.Error("[DatensatzMvds.VersionsNr] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter Version
        /// </summary>
        public int Version
        {
            // Parses VersionsNr in base 10, so 02 gives 2. Unlike the other getters it has no
            // try/catch of its own: a short Satz surfaces as the EveException from VersionsNr, and
            // a blank or non-numeric value surfaces as the exception Convert.ToInt32 raises.
            get { return Convert.ToInt32(this.VersionsNr, 10); }
        }
        /// <summary>
        /// getter DatumErstellung
        /// </summary>
        public string DatumErstellung
        {
            get
            {
                try
                {
                    // ED, positions 42 to 61 (20 characters), Numerisch, Mussangabe; MVDS050,
                    // MVDS052, MVDS054 and MVDS056 refer to it. Returned as raw text, with no date
                    // parsing here.
                    return this.GetFieldByKurzBezeichnung("ED");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumErstellung'";
                    log.Error("[DatensatzMvds.DatumErstellung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter FehlerKennzeichen
        /// </summary>
        public string FehlerKennzeichen
        {
            get
            {
                try
                {
                    // FEKZ, the single character at position 62, Numerisch; MVDS060, MVDS064 and
                    // MVDSz35 refer to it. HasErrors compares this trimmed text with 1.
                    return this.GetFieldByKurzBezeichnung("FEKZ");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
                    log.Error("[DatensatzMvds.FehlerKennzeichen] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter FehlerAnzahl
        /// </summary>
        public int FehlerAnzahl
        {
            get
            {
                try
                {
                    // Int32.Parse of the one-character FEAN at position 63, so 3 gives 3. A blank
                    // field (empty after Trim) or a non-digit throws FormatException, which the
                    // catch wraps in EveException. MVDS070, MVDS072, MVDSz50 and MVDSz52 refer to
                    // this field.
                    return Int32.Parse(GetFieldByKurzBezeichnung("FEAN"));
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerAnzahl'";
                    log.Error("[DatensatzMvds.FehlerAnzahl] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter VersicherungsNr
        /// </summary>
        public string VersicherungsNr
        {
            get
            {
                try
                {
                    // VSNRVFNR, positions 64 to 75 (12 characters), AlphaNumerisch, Mussangabe;
                    // seven error ids refer to it: MVDS082, MVDS084, MVDS086, MVDS088, MVDS089,
                    // MVDS090 and MVDSz80. No check-digit or range test runs here.
                    return this.GetFieldByKurzBezeichnung("VSNRVFNR");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VersicherungsNr'";
                    log.Error("[DatensatzMvds.VersicherungsNr] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter Reserve1
        /// </summary>
        public string Reserve1
        {
            get
            {
                try
                {
                    // RES, positions 76 to 77; after Trim an all-blank reserve returns an empty
                    // string.
                    return this.GetFieldByKurzBezeichnung("RES");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve1'";
                    log.Error("[DatensatzMvds.Reserve1] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter BetriebsNrVerursacher
        /// </summary>
        public string BetriebsNrVerursacher
        {
            get
            {
                try
                {
                    // BBNRVU, positions 78 to 92 (15 characters), Mussangabe; MVDS141, MVDS142,
                    // MVDSz58 and MVDSz60 refer to it.
                    return this.GetFieldByKurzBezeichnung("BBNRVU");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrVerursacher'";
                    log.Error("[DatensatzMvds.BetriebsNrVerursacher] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter AktenzeichenVerursacher
        /// </summary>
        public string AktenzeichenVerursacher
        {
            get
            {
                try
                {
                    // AZVU, positions 93 to 112 (20 characters), Kannangabe, so an empty result is
                    // a normal value here rather than a read failure.
                    return this.GetFieldByKurzBezeichnung("AZVU");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'AktenzeichenVerursacher'";
                    log.Error("[DatensatzMvds.AktenzeichenVerursacher] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter BetriebsNrKkAngestellter
        /// </summary>
        public string BetriebsNrKkAngestellter
        {
            get
            {
                try
                {
                    // BBNRKK, positions 113 to 127, MussangabeUnterBedingungen; MVDS170, MVDS171,
                    // MVDS174 and MVDS178 refer to it.
                    return this.GetFieldByKurzBezeichnung("BBNRKK");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrKkAngestellter'";
                    log.Error("[DatensatzMvds.BetriebsNrKkAngestellter] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter AktenzeichenKk
        /// </summary>
        public string AktenzeichenKk
        {
            get
            {
                try
                {
                    // AZKK, positions 128 to 147 (20 characters), AlphaNumerisch, Mussangabe; no
                    // entry in fehlerSpez names this field.
                    return this.GetFieldByKurzBezeichnung("AZKK");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'AktenzeichenKk'";
                    log.Error("[DatensatzMvds.AktenzeichenKk] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter BetriebsNrRechnungsstelle
        /// </summary>
        public string BetriebsNrRechnungsstelle
        {
            get
            {
                try
                {
                    // BBNRAS, positions 148 to 162, PflichtangabeSoweitBekannt; MVDS190 and
                    // MVDS195 refer to it. A blank field returns an empty string.
                    return this.GetFieldByKurzBezeichnung("BBNRAS");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrRechnungsstelle'";
                    log.Error("[DatensatzMvds.BetriebsNrRechnungsstelle] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter Personengruppe
        /// </summary>
        public string Personengruppe
        {
            get
            {
                try
                {
                    // PERSGR, positions 163 to 165, typed Numerisch but returned as three
                    // characters of text, so leading zeros are kept. MVDS200, MVDS202, MVDS204,
                    // MVDS208, MVDS209 and MVDS214 refer to it.
                    return this.GetFieldByKurzBezeichnung("PERSGR");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Personengruppe'";
                    log.Error("[DatensatzMvds.Personengruppe] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter AbgabeGrund
        /// </summary>
        public string AbgabeGrund
        {
            get
            {
                try
                {
                    // GD, positions 166 to 167, returned as two characters of text with any
                    // leading zero kept; MVDS230 and MVDS231 refer to it.
                    return this.GetFieldByKurzBezeichnung("GD");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'AbgabeGrund'";
                    log.Error("[DatensatzMvds.AbgabeGrund] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter StaatsangehoerigkeitSC
        /// </summary>
        public string StaatsangehoerigkeitSC
        {
            get
            {
                try
                {
                    // SASC, positions 168 to 170, AlphaNumerisch, Mussangabe; no fehlerSpez entry
                    // names it.
                    return this.GetFieldByKurzBezeichnung("SASC");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'StaatsangehoerigkeitSC'";
                    log.Error("[DatensatzMvds.StaatsangehoerigkeitSC] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstBeamterSoldatRichter
        /// </summary>
        public string IstBeamterSoldatRichter
        {
            get
            {
                try
                {
                    // BEAM, the single character at position 171, returned as text and not
                    // converted to bool despite the property name; MVDS600 refers to it.
                    return this.GetFieldByKurzBezeichnung("BEAM");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstBeamterSoldatRichter'";
                    log.Error("[DatensatzMvds.IstBeamterSoldatRichter] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter MeldeMonatBegin
        /// </summary>
        public string MeldeMonatBegin
        {
            get
            {
                try
                {
                    // MONATBEG, positions 172 to 179 (8 characters), Numerisch; MVDS610, MVDS612,
                    // MVDS614 and MVDS615 refer to it.
                    return this.GetFieldByKurzBezeichnung("MONATBEG");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'MeldeMonatBegin'";
                    log.Error("[DatensatzMvds.MeldeMonatBegin] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter MeldeMonatEnde
        /// </summary>
        public string MeldeMonatEnde
        {
            get
            {
                try
                {
                    // MONATEND, positions 180 to 181 (2 characters), Numerisch; MVDS620, MVDS624
                    // and MVDS625 refer to it.
                    return this.GetFieldByKurzBezeichnung("MONATEND");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'MeldeMonatEnde'";
                    log.Error("[DatensatzMvds.MeldeMonatEnde] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter AbweichendeBetriebsNrVormonat
        /// </summary>
        public string AbweichendeBetriebsNrVormonat
        {
            get
            {
                try
                {
                    // BBNRALT, positions 182 to 196, PflichtangabeSoweitBekannt; MVDS630, MVDS635
                    // and MVDSz59 refer to it.
                    return this.GetFieldByKurzBezeichnung("BBNRALT");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'AbweichendeBetriebsNrVormonat'";
                    log.Error("[DatensatzMvds.AbweichendeBetriebsNrVormonat] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter DatensatzId
        /// </summary>
        public string DatensatzId
        {
            get
            {
                try
                {
                    // DSID, positions 197 to 216 (20 characters), Kannangabe, so an empty result
                    // is expected when nothing was supplied.
                    return this.GetFieldByKurzBezeichnung("DSID");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'DatensatzId'";
                    log.Error("[DatensatzMvds.DatensatzId] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter KennzeichenStorno
        /// </summary>
        public string KennzeichenStorno
        {
            get
            {
                try
                {
                    // KENNZST, the single character at position 217; MVDS640 refers to it.
                    // Returned as text exactly as stored, without the case folding the flag
                    // getters apply.
                    return this.GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'KennzeichenStorno'";
                    log.Error("[DatensatzMvds.KennzeichenStorno] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbenVorhanden
        /// </summary>
        public bool IstDatenbausteinDbenVorhanden
        {
            get
            {
                try
                {
                    // ToUpper makes j count as present; N, a blank or any other character gives
                    // false. The result gates the DatenbausteinDben getter and the Datenbausteine
                    // enumeration. MVDS260, MVDS262, MVDS264 and MVDS930 refer to MMEN.
                    return (this.GetFieldByKurzBezeichnung("MMEN").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbenVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbenVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbnaVorhanden
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden
        {
            get
            {
                try
                {
                    // MMNA at position 219 is read the same way; MVDS270 and MVDS931 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMNA").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbnaVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbnaVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbgbVorhanden
        /// </summary>
        public bool IstDatenbausteinDbgbVorhanden
        {
            get
            {
                try
                {
                    // MMGB at position 220; MVDS280 and MVDS932 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMGB").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbgbVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbgbVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbanVorhanden
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden
        {
            get
            {
                try
                {
                    // MMAN at position 221; MVDS290 and MVDS933 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMAN").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbanVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbanVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbagVorhanden
        /// </summary>
        public bool IstDatenbausteinDbagVorhanden
        {
            get
            {
                try
                {
                    // MMAG at position 222; MVDS650, MVDS651, MVDS652 and MVDS654 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMAG").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbagVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbagVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbabVorhanden
        /// </summary>
        public bool IstDatenbausteinDbabVorhanden
        {
            get
            {
                try
                {
                    // MMAB at position 223; MVDS660, MVDS662 and MVDS664 refer to it. This flag is
                    // also the first one read in GetFehlerInfo's Baustein chain.
                    return (this.GetFieldByKurzBezeichnung("MMAB").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbabVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbabVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbfzVorhanden
        /// </summary>
        public bool IstDatenbausteinDbfzVorhanden
        {
            get
            {
                try
                {
                    // MMFZ at position 224; MVDS670, MVDS672 and MVDS674 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMFZ").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbfzVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbfzVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbseVorhanden
        /// </summary>
        public bool IstDatenbausteinDbseVorhanden
        {
            get
            {
                try
                {
                    // MMSE at position 225; MVDS680, MVDS682 and MVDS684 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMSE").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbseVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbseVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbsbVorhanden
        /// </summary>
        public bool IstDatenbausteinDbsbVorhanden
        {
            get
            {
                try
                {
                    // MMSB at position 226; MVDS690, MVDS692 and MVDS694 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMSB").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbsbVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbsbVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbasVorhanden
        /// </summary>
        public bool IstDatenbausteinDbasVorhanden
        {
            get
            {
                try
                {
                    // MMAS at position 227; MVDS700, MVDS702 and MVDS704 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMAS").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbasVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbasVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbzdVorhanden
        /// </summary>
        public bool IstDatenbausteinDbzdVorhanden
        {
            get
            {
                try
                {
                    // MMZD at position 228; MVDS710, MVDS712 and MVDS714 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMZD").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbzdVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbzdVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbnbVorhanden
        /// </summary>
        public bool IstDatenbausteinDbnbVorhanden
        {
            get
            {
                try
                {
                    // MMNB at position 229; MVDS720, MVDS722 and MVDS724 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMNB").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbnbVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbnbVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbhaVorhanden
        /// </summary>
        public bool IstDatenbausteinDbhaVorhanden
        {
            get
            {
                try
                {
                    // MMHA at position 230; MVDS730, MVDS732 and MVDS734 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMHA").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbhaVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbhaVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter IstDatenbausteinDbkeVorhanden
        /// </summary>
        public bool IstDatenbausteinDbkeVorhanden
        {
            get
            {
                try
                {
                    // MMKE at position 231; MVDS740, MVDS742, MVDS744 and MVDS746 refer to it.
                    return (this.GetFieldByKurzBezeichnung("MMKE").ToUpper() == "J");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbkeVorhanden'";
                    log.Error("[DatensatzMvds.IstDatenbausteinDbkeVorhanden] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        /// <summary>
        /// getter Reserve2
        /// </summary>
        public string Reserve2
        {
            get
            {
                try
                {
                    // RES2, positions 232 to 245, the last field of the fixed part; reading it is
                    // the first access that needs a Satz of the full 245 characters.
                    return this.GetFieldByKurzBezeichnung("RES2");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve2'";
                    log.Error("[DatensatzMvds.Reserve2] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }
        #endregion

        #region implementation of IDatensatz
        /// <summary>
        /// getter Meldedatendatei
        /// </summary>
        public MeldeDatensatzDatei Owner
        {
            // Set only by the constructor and otherwise unused in this class; callers reach the
            // surrounding file through it.
            get;
            private set;
        }
        /// <summary>
        /// getter ausschließlich Fehiler im Datensatz
        /// </summary>
        public IEnumerable<DatenbausteinDbfe> Fehler { get { return this.DatenbausteineDbfe; } }
        /// <summary>
        /// getter ausschließlich Datenbausteine im Datensatz
        /// </summary>
        public IEnumerable<IDatenbaustein> Datenbausteine
        {
            // An iterator: nothing runs until enumeration starts, and each enumeration reads the
            // flags again, while the Baustein objects come from the caches. A flag read that fails
            // throws EveException partway through the enumeration.
            get
            {
                // Kann-Datensätze welche vorhanden sind



                if (this.IstDatenbausteinDbabVorhanden)
                {
                    // Yields the property value, which is null when MMAB is J but no DBAB code
                    // follows BaseLength, so consumers can receive null elements.
                    yield return this.DatenbausteinDbab;
                }
                if (this.IstDatenbausteinDbagVorhanden)
                {
                    // The single Bausteine follow in alphabetical order of their codes, the same
                    // order GetFehlerInfo uses, not their order in the text.
                    yield return this.DatenbausteinDbag;
                }
                if (this.IstDatenbausteinDbanVorhanden)
                {
                    yield return this.DatenbausteinDban;
                }
                if (this.IstDatenbausteinDbasVorhanden)
                {
                    yield return this.DatenbausteinDbas;
                }
                if (this.IstDatenbausteinDbenVorhanden)
                {
                    // DBEN appears only when MMEN is J, so a record whose MMEN is N yields no DBEN
                    // entry here.
                    yield return this.DatenbausteinDben;
                }
                if (this.IstDatenbausteinDbfzVorhanden)
                {
                    yield return this.DatenbausteinDbfz;
                }
                if (this.IstDatenbausteinDbgbVorhanden)
                {
                    yield return this.DatenbausteinDbgb;
                }
                if (this.IstDatenbausteinDbhaVorhanden)
                {
                    yield return this.DatenbausteinDbha;
                }
                if (this.IstDatenbausteinDbkeVorhanden)
                {
                    // Null here as well when MMKE is J but the DBKE code is missing from the text.
                    yield return this.DatenbausteinDbke;
                }
                if (this.IstDatenbausteinDbnaVorhanden)
                {
                    yield return this.DatenbausteinDbna;
                }
                if (this.IstDatenbausteinDbnbVorhanden)
                {
                    yield return this.DatenbausteinDbnb;
                }
                if (this.IstDatenbausteinDbsbVorhanden)
                {
                    yield return this.DatenbausteinDbsb;
                }
                if (this.IstDatenbausteinDbseVorhanden)
                {
                    yield return this.DatenbausteinDbse;
                }
                if (this.IstDatenbausteinDbzdVorhanden)
                {
                    // DBZD is the last of the fourteen single Bausteine; after it come the
                    // repeatable DBFE blocks.
                    yield return this.DatenbausteinDbzd;
                }

                // DBFE blocks come last, in file order, as new instances on every enumeration,
                // without any flag check in the fixed part; only the text scan decides whether
                // they appear.
                foreach (var x in this.DatenbausteineDbfe)
                {
                    yield return x;
                }
            }
        }

        /// <summary>
        /// getter ob Datensatz Fehler enthält
        /// </summary>
        public bool HasErrors { get { return this.FehlerKennzeichen == "1"; } }

        #endregion
    }
}
