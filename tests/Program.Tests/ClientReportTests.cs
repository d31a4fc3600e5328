using System;
using System.IO;
using System.Linq;
using System.Text;
using Eve;
using Eve.MeldeDaten;
using FastReport;
using FastReport.Export.Pdf;
using NHibernate.Linq;
using NodaTime;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Quanedex.Entities;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.AAG;
using SocialInsurance.Germany.Messages.Pocos.BNA;
using SocialInsurance.Germany.Messages.Pocos.UV;
using Xunit;
using SV = QUANEDEX.Olump.Data.Classes.SV;
using AAG = QUANEDEX.Olump.Data.Classes.AAG;

namespace Program.Tests
{
    /// <summary>
    /// The Eve client's print data: a message stored in the installation's database is read back by
    /// <c>ReportObjectBase.Create</c>, which picks the report object of the layout version and procedure.
    /// </summary>
    [Collection(nameof(Installation))]
    public class ClientReportTests
    {
        private const string Versicherungsnummer = "12345678A123";

        private static readonly LocalDateTime Erstellt = new LocalDateTime(2019, 12, 10, 12, 0);

        /// <summary>
        /// A fresh database with a firm that prints its client number 17, one of its employees, and the key tables that
        /// describe person group 101, reason 10, contribution group 1 and the activity key 43214 with school degree 2.
        /// </summary>
        private static void Datenbank()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            _ = EveMain.Instance;
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                var firma = new Firma { Betriebsnummer = "11112222", Mandantennummer = 17, IstMandantennummerDrucken = true };
                session.Save(firma);
                session.Save(new Person { Firma = firma, RVN = Versicherungsnummer, Nachname = "Muster" });
                session.Save(new StandardMeldungPersonengruppe { Schluessel = 101, Bezeichnung = "Sozialversicherungspflichtig Beschäftigte" });
                session.Save(new MeldungAbgabegrund { Schluessel = 10, Bezeichnung = "Beginn der Beschäftigung" });
                session.Save(new StandardKrankenversicherungBeitragsgruppe { Schluessel = 1, Bezeichnung = "allgemeiner Beitrag" });
                session.Save(new MeldungTaetigkeitsschluesselLfdNr { KldB2010 = "43214", Berufsbezeichnung = "Softwareentwickler" });
                session.Save(new MeldungTaetigkeitsschluessel6 { Klartext = "Abitur" }, 2);
                transaction.Commit();
            }
        }

        /// <summary>
        /// The message file as the writer lays it out: header, communication record, the records, trailer.
        /// </summary>
        internal static byte[] Datei(string verfahren, params IDatensatz[] saetze)
        {
            var sw = new StringWriter();
            using (var writer = EveMain.StreamFactory.CreateWriter("super-message", sw))
            {
                if (verfahren == "BWNAC")
                {
                    writer.Write(new VOSZ06 { KE = "VOSZ", VFMM = "BWNAC", BBNRAB = "98765432", BBNREP = "66667777", ED = Erstellt, DTNR = 42 });
                }
                else
                {
                    writer.Write(new VOSZ { KE = "VOSZ", VFMM = "AGDEU", ABSN = "98765432", EPNR = "66667777", ED = Erstellt, DTNR = 42, NAAB = "Lohnbüro" });
                }

                writer.Write(new DSKO04 { KE = "DSKO", VF = verfahren, ABSN = "98765432", EPNR = "66667777", ED = Erstellt.ToDateTimeUnspecified(), NAME1 = "Lohnbüro Muster" });
                foreach (var satz in saetze)
                {
                    writer.Write(satz);
                }

                if (verfahren == "BWNAC")
                {
                    writer.Write(new NCSZ06 { KE = "NCSZ" });
                }
                else
                {
                    writer.Write(new NCSZ { KE = "NCSZ", ABSN = "98765432", EPNR = "66667777", ED = Erstellt, DTNR = 42, ZLSZ = saetze.Length + 3 });
                }
            }

            return Encoding.GetEncoding(28591).GetBytes(sw.ToString());
        }

        /// <summary>
        /// Stores the file as a message of the procedure and builds its print data for the month.
        /// </summary>
        private static object Create(EveMeldeDatenVerfahrensKuerzel verfahren, int monat, byte[] daten)
        {
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                var meldeDaten = new EveMeldeDaten
                {
                    VerfahrensKuerzel = verfahren,
                    DateiName = new MessageFileName(false, verfahren, 42).NameWithoutExtension,
                    DateiNummer = "000042",
                    Daten = daten,
                    ErstellDatum = Erstellt.ToDateTimeUnspecified(),
                };
                meldeDaten.DatenSendung = new EveDatenSendung { MeldeDaten = meldeDaten, VersandStatus = EveVersandStatus.Gesendet };
                using (var transaction = session.BeginTransaction())
                {
                    session.Save(meldeDaten);
                    session.Save(meldeDaten.DatenSendung);
                    transaction.Commit();
                }

                return verfahren == EveMeldeDatenVerfahrensKuerzel.AAG
                    ? (object)AAG.ReportObjectBase.Create(session, meldeDaten, monat)
                    : SV.ReportObjectBase.Create(session, meldeDaten, monat);
            }
        }

        private static DBNA Name => new DBNA { KE = "DBNA", FMNA = "Muster", VONA = "Erika" };

        private static BW0212 Bw02 => new BW0212 { KE = "BW02", VF = "BWNAC", DSID = "815", BBNRAG = "11112222", ZRBEG = new LocalDate(2019, 11, 1), ZREND = new LocalDate(2019, 11, 30),
                                                   VZKV1 = "+", KVBEITR1 = 12345, VZSUM = "-", SUM = 54321, NAME1 = "Bäckerei Muster" };

        private static DSBE04 Dsbe => new DSBE04 { KE = "DSBE", VF = "BVBEI", DSID = "816", NA1 = "Bäckerei Muster", ABMO = new DateTime(2019, 11, 1), VEMO = new DateTime(2019, 12, 1),
                                                   VZLGA = "+", LGA = 250000, MMMI = true, DBMI = new DBMI { KE = "DBMI", FMNA = "Muster", VONA = "Erika", GE = "W", GBDT = new LocalDate(1980, 1, 2) } };

        private static DSLN0101 Dsln => new DSLN0101 { KE = "DSLN", VF = "UVELN", DSID = "817", BBNRLB = "11112222", JAHR = 2019, MDGRUND = "UV01", ANUV = 1,
                                                       UV = { new DSLN0101.UVInfo { BBNRGT = "12345678", GTST = "0815", ANZVERSGTST = 3, ARBSTDSUMM = 5120, UVEGSUMM = 4567800 } } };

        private static DSER05 Dser => new DSER05 { KE = "DSER", VF = "AAGER", DSID = "818", VSNR = Versicherungsnummer, GEBDA = new LocalDate(1980, 1, 2), MMDBNA = true, DBNA = Name };

        /// <summary>
        /// A DSME of the given version for an employment from January to November with contribution group 1111 and the
        /// activity key 432142111, with one error.
        /// </summary>
        internal static IDatensatz Dsme(Type dsmeType, Type dbmeType)
        {
            dynamic dbme = Activator.CreateInstance(dbmeType);
            dbme.KE = "DBME";
            dbme.ZRBG = new LocalDate(2019, 1, 1);
            dbme.ZREN = new LocalDate(2019, 11, 30);
            dbme.EG = 34567;
            dbme.BYGR = "1111";
            dbme.TTSC = "432142111";
            dynamic dsme = Activator.CreateInstance(dsmeType);
            dsme.KE = "DSME";
            dsme.VF = "DEUEV";
            dsme.VSNR = Versicherungsnummer;
            dsme.PERSGR = 101;
            dsme.GD = 10;
            dsme.DSID = "4711";
            dsme.MMME = true;
            dsme.MMNA = true;
            dsme.DBME = dbme;
            dsme.DBNA = Name;
            dsme.FEAN = 1;
            dsme.DBFE.Add(new SocialInsurance.Germany.Messages.Pocos.DBFE { KE = "DBFE", FE = "DSME020 Versicherungsnummer unbekannt" });
            return dsme;
        }

        [Fact]
        public void A_stored_deuev_message_of_each_layout_version_gives_the_report_of_that_version_with_the_values_of_the_file()
        {
            Datenbank();
            var versionen = new[]
            {
                (201601, typeof(DSME0301), typeof(DBME03), typeof(SV.V201601.DuaReportObject)),
                (201701, typeof(DSME0301), typeof(DBME03), typeof(SV.V201701.DuaReportObject)),
                (201801, typeof(DSME04), typeof(DBME04), typeof(SV.V201801.DuaReportObject)),
                (201912, typeof(DSME05), typeof(DBME05), typeof(SV.V201907.DuaReportObject)),
            };
            foreach (var (monat, dsme, dbme, reportObject) in versionen)
            {
                dynamic report = Create(EveMeldeDatenVerfahrensKuerzel.DUA, monat, Datei("DEUEV", Dsme(dsme, dbme)));
                Assert.IsType(reportObject, report);
                Assert.True(report.HasMessages);
                Assert.Equal("Lohnbüro Muster", report.Communicator.NameErsteller);
                dynamic meldung = Enumerable.Single(report.Messages);
                Assert.Equal(Versicherungsnummer, meldung.VersicherungsNummer);
                Assert.Equal(("Muster", "Erika"), ((string)meldung.DbnaBlock.FamilienName, (string)meldung.DbnaBlock.Vorname));
                Assert.Equal(("Sozialversicherungspflichtig Beschäftigte", "Beginn der Beschäftigung"), ((string)meldung.PersonenGruppeBeschreibung, (string)meldung.AbgabegrundBeschreibung));
                Assert.Equal((new DateTime(2019, 1, 1), new DateTime(2019, 11, 30)), ((DateTime)meldung.DbmeBlock.ZeitraumBeginn, (DateTime)meldung.DbmeBlock.ZeitraumEnde));
                Assert.Equal(("allgemeiner Beitrag", "Softwareentwickler", "Abitur"), ((string)meldung.DbmeBlock.BeitragsGruppeKVBeschreibung,
                    (string)meldung.DbmeBlock.TaetigkeitsSchluesselDescriptionA, (string)meldung.DbmeBlock.TaetigkeitsSchluesselDescriptionB1));
                Assert.Equal("DSME020 Versicherungsnummer unbekannt", Enumerable.Single(meldung.DbfeBlocks).FE);
                if (monat > 201601)
                {
                    Assert.Equal("17", meldung.ClientNumber);
                }
            }

            // The activity key is described without a contribution group, and a block without one is read.
            dynamic ohneGruppe = Dsme(typeof(DSME04), typeof(DBME04));
            ohneGruppe.DBME.BYGR = null;
            Assert.Equal("Softwareentwickler", (string)Enumerable.Single(((dynamic)Create(EveMeldeDatenVerfahrensKuerzel.DUA, 201801, Datei("DEUEV", ohneGruppe))).Messages).DbmeBlock.TaetigkeitsSchluesselDescriptionA);
            dynamic ohneSchluessel = Dsme(typeof(DSME0301), typeof(DBME03));
            ohneSchluessel.DBME.TTSC = null;
            Assert.Null((string)Enumerable.Single(((dynamic)Create(EveMeldeDatenVerfahrensKuerzel.DUA, 201601, Datei("DEUEV", ohneSchluessel))).Messages).DbmeBlock.TaetigkeitsSchluesselDescriptionA);
        }

        [Fact]
        public void A_contribution_statement_a_bea_message_a_uv_wage_statement_and_an_aag_reimbursement_give_their_reports()
        {
            Datenbank();
            var bna = Assert.IsType<SV.V201801.BnaReportObject>(Create(EveMeldeDatenVerfahrensKuerzel.BNA, 201911, Datei("BWNAC", Bw02))).Messages.Single();
            Assert.Equal(("123,45", "-543,21", new DateTime(2019, 11, 30)), (bna.BeitragKv1000, bna.Summe, bna.EndeNachweisZeitraum));
            Assert.StartsWith("Bäckerei Muster", bna.ArbeitgeberAdresse);
            Assert.False(bna.IsClientNumber);

            var bea = Assert.IsType<SV.V201907.BeaReportObject>(Create(EveMeldeDatenVerfahrensKuerzel.BEA, 201912, Datei("BVBEI", Dsbe))).Messages.Single();
            Assert.Equal(("11.2019", "Muster", "02.01.1980", "weiblich", "2.500,00"), (bea.Abrechnungsmonat, bea.Familienname, bea.Geburtsdatum, bea.Geschlecht, bea.LaufendesEntgeltImArbeitsMonat));

            var uv = Assert.IsType<SV.V201701.UvlReportObject>(Create(EveMeldeDatenVerfahrensKuerzel.UV, 201912, Datei("UVELN", Dsln))).Messages.Single();
            Assert.Equal(("2019", "UV01 - Umlagelohnnachweis", "17"), (uv.Meldejahr, uv.Meldegrund, uv.ClientNumber));
            Assert.Equal(("0815", "3", "4.567.800,00"), (uv.Gefahrentarife.Single().Gtst, uv.Gefahrentarife.Single().AnzahlVersicherte, uv.Gefahrentarife.Single().SummeEntgelt));

            var dser = Dser;
            dser.MMDBAU = true;
            dser.DBAU = new DBAU05 { KE = "DBAU", AZWOECH = 3850, AZTGL = 770 };
            var aag = Assert.IsType<AAG.V201801.ReportObject>(Create(EveMeldeDatenVerfahrensKuerzel.AAG, 201912, Datei("AAGER", dser)));
            var erstattung = Assert.IsType<AAG.V201801.DserReport>(aag.Messages.Single());
            Assert.Equal((Versicherungsnummer, "Muster", "17"), (erstattung.Erstattung.Versicherungsnummer, erstattung.Erstattung.DbnaBlock.FamilienName, erstattung.ClientNumber));
            Assert.Equal((3850, 770), (erstattung.Erstattung.DbauBlock.ArbeitszeitWoechentlich, erstattung.Erstattung.DbauBlock.ArbeitszeitTaeglich));
        }

        [Fact]
        public void A_uv_wage_statement_queued_under_its_own_name_or_the_name_the_code_builds_is_a_uv_message()
        {
            Datenbank();
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                foreach (var name in new[] { "EUVL0000042", new MessageFileName(false, EveMeldeDatenVerfahrensKuerzel.UV, 43).NameWithoutExtension })
                {
                    session.Save(new EveImport { FileName = name, Data = Datei("UVELN", Dsln), Method = EveMeldeDatenVerfahrensKuerzel.UV, Status = EveImportStatus.Neu, Created = DateTime.Now });
                }

                transaction.Commit();
            }

            Assert.Equal(2, EveMain.Instance.LoadMeldeDaten());
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                foreach (var meldeDaten in session.Query<EveMeldeDaten>().ToList())
                {
                    Assert.Equal(EveMeldeDatenVerfahrensKuerzel.UV, meldeDaten.VerfahrensKuerzel);
                }
            }
        }

        /// <summary>
        /// The print data registered as the views register them, the report definition prepared and exported as the PDF
        /// button does: the PDF holds the values of each record.
        /// </summary>
        [Fact]
        public void The_pdf_of_each_printout_holds_the_values_of_its_records()
        {
            Datenbank();
            void Pdf(object reportObject, string name, string definition, params string[] zeilen)
            {
                var report = new Report();
                report.RegisterData(new[] { reportObject }, name);
                report.Load(Path.Combine(Installation.BinDir, "Data", "Reports", definition));
                report.Prepare(true);
                var file = Path.GetTempFileName();
                report.Export(new PDFExport { AllowCopy = true, AllowOpenAfter = true, AllowPrint = true, ShowProgress = true }, file);
                var pdf = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(file));
                Assert.All(zeilen, x => Assert.Contains($"({x})", pdf));
            }

            dynamic zweite = Dsme(typeof(DSME05), typeof(DBME05));
            zweite.VSNR = "98765432B123";
            zweite.DBNA.FMNA = "Beispiel";
            zweite.DBME.EG = 4200;
            Pdf(Create(EveMeldeDatenVerfahrensKuerzel.DUA, 201912, Datei("DEUEV", Dsme(typeof(DSME05), typeof(DBME05)), zweite)), "Meldungen", "SV/DEUEV.frx",
                "VersicherungsNummer: 12345678A123", "FamilienName: Muster", "Entgelt: 34567", "VersicherungsNummer: 98765432B123", "FamilienName: Beispiel", "Entgelt: 4200",
                "PersonenGruppeBeschreibung: Sozialversicherungspflichtig Beschäftigte", "BeitragsGruppeKVBeschreibung: allgemeiner Beitrag");
            Pdf(Create(EveMeldeDatenVerfahrensKuerzel.BNA, 201911, Datei("BWNAC", Bw02)), "Beitragsnachweis", "SV/Beitragsnachweis.frx", "BeitragKv1000: 123,45", "Summe: -543,21");
            Pdf(Create(EveMeldeDatenVerfahrensKuerzel.BEA, 201912, Datei("BVBEI", Dsbe)), "Beitragserhebung", "SV/Beitragserhebung.frx", "Familienname: Muster", "LaufendesEntgeltImArbeitsMonat: 2.500,00");
            Pdf(Create(EveMeldeDatenVerfahrensKuerzel.UV, 201912, Datei("UVELN", Dsln)), "Lohnnachweis", "SV/Lohnnachweis.frx", "Meldegrund: UV01 - Umlagelohnnachweis", "Gtst: 0815", "SummeEntgelt: 4.567.800,00");
            Pdf(Create(EveMeldeDatenVerfahrensKuerzel.AAG, 201912, Datei("AAGER", Dser)), "Erstattung", "AAG/U1U2.frx", "Versicherungsnummer: 12345678A123", "FamilienName: Muster");
        }

        [Fact]
        public void A_month_before_the_first_layout_version_and_a_procedure_the_reports_do_not_print_are_refused()
        {
            Datenbank();
            var deuev = Datei("DEUEV", Dsme(typeof(DSME0301), typeof(DBME03)));
            Assert.Throws<ArgumentNullException>(() => Create(EveMeldeDatenVerfahrensKuerzel.DUA, 201512, deuev));
            Assert.Throws<ArgumentNullException>(() => Create(EveMeldeDatenVerfahrensKuerzel.Uub, 201912, deuev));
            Assert.Throws<InvalidOperationException>(() => Create(EveMeldeDatenVerfahrensKuerzel.AAG, 201512, Datei("AAGER")));
        }
    }
}
