using System;
using System.IO;
using System.Linq;
using Eve;
using Eve.DB;
using Eve.MeldeDaten;
using Eve.MeldeDaten.Import;
using NHibernate.Linq;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Quanedex.Entities;
using Quanedex.Entities.Enums;
using Xunit;
using static Program.Tests.MessageTests;

namespace Program.Tests
{
    /// <summary>
    /// The Eve library's own jobs, on a fresh database each: message files queued from the import table, replies taken
    /// from the exchange folder, the details of a queued message, the library's log in the database.
    /// </summary>
    [Collection(nameof(Installation))]
    public class EveLibraryTests : IDisposable
    {
        /// <summary>The firm the replies are addressed to (receiver of their header record).</summary>
        private const string Betrieb = "11112222";

        /// <summary>The exchange folder as the library finds it: "QUANEDEX Office/Datenaustausch" in the user's documents (Mono: home).</summary>
        private static readonly string Austausch = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "QUANEDEX Office", "Datenaustausch");

        private readonly Installation _installation;

        /// <summary>What the exchange folder held before the test: the test removes only the files it leaves there.</summary>
        private readonly string[] _vorher = Directory.Exists(Austausch) ? Directory.GetFiles(Austausch, "*", SearchOption.AllDirectories) : new string[0];

        public EveLibraryTests(Installation installation)
        {
            _installation = installation;
        }

        public void Dispose()
        {
            foreach (var datei in Directory.Exists(Austausch) ? Directory.GetFiles(Austausch, "*", SearchOption.AllDirectories).Except(_vorher) : new string[0])
            {
                File.Delete(datei);
            }
        }

        /// <summary>
        /// A fresh program database with one client, its sender and the firm <see cref="Betrieb"/>.
        /// </summary>
        internal static Mandant Datenbank()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            _ = EveMain.Instance;
            var absender = new AbsenderOnlineversand { Betriebsnummer = "98765432", Name1 = "Lohnbüro Muster" };
            var mandant = new Mandant { Name = "Bäckerei Muster", Absender = absender };
            using (var dbAction = new DbAction())
            {
                dbAction.Session.Save(absender);
                dbAction.Session.Save(mandant);
                dbAction.Session.Save(new Firma { Mandant = mandant, Betriebsnummer = Betrieb });
                dbAction.Transaction.Commit();
            }

            return mandant;
        }

        private static T Speichern<T>(T entity)
        {
            using (var dbAction = new DbAction())
            {
                dbAction.Session.Save(entity);
                dbAction.Transaction.Commit();
            }

            return entity;
        }

        private static Firma Firma()
        {
            using (var dbAction = new DbAction(false))
            {
                return dbAction.Session.Query<Firma>().Single(x => x.Betriebsnummer == Betrieb);
            }
        }

        private static Person Person(string vsnr, string personalnummer) => Speichern(new Person
        {
            Firma = Firma(), RVN = vsnr, Personalnummer = personalnummer, Nachname = "Muster", Vorname = "Erika",
        });

        /// <summary>A reply: a message file addressed to the firm.</summary>
        private static string Rueckmeldung(string dskoVerfahren, params string[] saetze) => Datei("01", dskoVerfahren, saetze).Replace("66667777", Betrieb);

        private static void Ablegen(string name, string datei)
        {
            Directory.CreateDirectory(Austausch);
            File.WriteAllBytes(Path.Combine(Austausch, name), Latin1.GetBytes(datei));
        }

        /// <summary>Queues files as the payroll program hands them over: rows of the import table.</summary>
        private static int Uebernehmen(Mandant mandant, params (EveMeldeDatenVerfahrensKuerzel Verfahren, string Name, string Datei)[] dateien)
        {
            foreach (var (verfahren, name, datei) in dateien)
            {
                Speichern(new EveImport { Mandant = mandant, Method = verfahren, Status = EveImportStatus.Neu, FileName = name, Data = Latin1.GetBytes(datei), Created = DateTime.Now });
            }

            return EveMain.Instance.LoadMeldeDaten();
        }

        private static EveDatenSendung Sendung(string dateiName)
        {
            using (var dbAction = new DbAction(false))
            {
                return dbAction.Session.Query<EveMeldeDaten>().Fetch(x => x.DatenSendung).Single(x => x.DateiName == dateiName).DatenSendung;
            }
        }

        [Fact]
        public void A_DEUEV_and_an_AAG_file_are_queued_with_procedure_sender_receiver_and_number_and_broken_files_are_set_aside()
        {
            var mandant = Datenbank();
            Ablegen("EDUA0000046", "keine Meldedatei");

            Assert.Equal(2, Uebernehmen(mandant,
                (EveMeldeDatenVerfahrensKuerzel.DUA, "EDUA0000042", Deuev()),
                (EveMeldeDatenVerfahrensKuerzel.AAG, "EAAG0000043", Datei("01", "AAGER")),
                (EveMeldeDatenVerfahrensKuerzel.DUA, "EDUA0000044", "keine Meldedatei")));

            var deuev = Sendung("EDUA0000042");
            var erstattung = Sendung("EAAG0000043");
            Assert.Equal((EveVersandStatus.Bereitgestellt, EveMeldeDatenVerfahrensKuerzel.DUA, "000042"), (deuev.VersandStatus, deuev.MeldeDaten.VerfahrensKuerzel, deuev.MeldeDaten.DateiNummer));
            Assert.Equal((EveVersandStatus.Bereitgestellt, EveMeldeDatenVerfahrensKuerzel.AAG, "000043"), (erstattung.VersandStatus, erstattung.MeldeDaten.VerfahrensKuerzel, erstattung.MeldeDaten.DateiNummer));
            Assert.All(new[] { deuev, erstattung }, x => Assert.Equal((EveUebertragungsVerfahren.ExtraSvMeldung, "98765432", "66667777", "Lohnbüro Muster"),
                (x.Verfahren, x.MeldeDaten.AbsenderBN, x.MeldeDaten.EmpfaengerBN, x.MeldeDaten.AbsenderName)));

            using (var dbAction = new DbAction(false))
            {
                var fehler = dbAction.Session.Query<EveImport>().Single(x => x.FileName == "EDUA0000044");
                Assert.Equal(EveImportStatus.Fehler, fehler.Status);
                Assert.NotEmpty(fehler.ErrorMessage);
            }

            Assert.False(File.Exists(Path.Combine(Austausch, "EDUA0000046")));
            Assert.Single(Directory.GetFiles(Path.Combine(Austausch, "Importfehler"), "*EDUA0000046"));
        }

        [Fact]
        public void Replies_of_the_exchange_folder_store_the_insurance_numbers_for_the_firm_and_a_reply_for_no_one_is_set_aside()
        {
            Datenbank();
            var name = Zeile(125, (1, "DBNA"), (5, "Muster"), (35, "Erika"));
            var dskk = Satz("DSKK", "DEUEV", "01", 190, (64, "12010180M123"), (76, "10"), (93, "KK-4711"), (113, Betrieb), (128, "P-0815"), (148, "98765432"), (166, "01"), (171, "JNNJJNN"))
                + "DBMMN12026050120260531" + Zeile(95, (1, "DBBGN00025000002500000250000000000000000000000020260101202611301")) + name;
            var dsme = Satz("DSME", "DEUEV", "04", 250, (64, "12010180M123"), (163, "101"), (166, "10"), (168, "000"), (171, "NJNNNNNNNNN")) + name;
            var dsra = Satz("DSRA", "AAGER", "02", 223, (64, "12010180M123"), (84, "99998888"), (99, "P-0815"), (189, "01NNNN"));
            Ablegen("EDUA0000051", Rueckmeldung("DEUEV", dskk));
            Ablegen("EDUA0000052", Rueckmeldung("DEUEV", dsme));
            Ablegen("EAAG0000053", Datei("01", "AAGER", dsra));

            EveMain.Instance.LoadImportDateien();

            using (var dbAction = new DbAction(false))
            {
                var rueckmeldung = dbAction.Session.Query<FirmaRueckmeldung>().Single();
                Assert.Equal((FirmaRueckmeldungTyp.EingabepruefungUV, Betrieb, "EDUA0000051"), (rueckmeldung.Type, rueckmeldung.Firma.Betriebsnummer, rueckmeldung.FileName));
                Assert.Contains(dskk.Replace("66667777", Betrieb) + "\r\n", rueckmeldung.Data);
                var svnr = dbAction.Session.Query<EveSvnr>().Single();
                Assert.Equal(("12010180M123", "Muster", "Erika", Betrieb, new DateTime(1980, 1, 1)), (svnr.Versicherungsnummer, svnr.Familienname, svnr.Vorname, svnr.Betriebsnummer, svnr.Geburtsdatum));
            }

            Assert.DoesNotContain(Directory.GetFiles(Austausch), x => x.EndsWith("00051") || x.EndsWith("00052") || x.EndsWith("00053"));
            Assert.Single(Directory.GetFiles(Path.Combine(Austausch, "Importfehler"), "*EAAG0000053"));
        }

        [Fact]
        public void An_AAG_reply_updates_the_reimbursement_it_answers_and_reports_the_record_it_cannot_assign()
        {
            var mandant = Datenbank();
            var person = Person("12010180M123", "P-0815");
            Person("14010180M789", "P-0816");
            var antrag = Speichern(new EntgeltErstattung { Firma = person.Firma, Person = person, ErstVon = new DateTime(2026, 11, 1), ErstBis = new DateTime(2026, 11, 30) });
            var dbra = Zeile(57, (1, "DBRA2026110120261130000012345000010000"), (39, "01N"));
            var erstattet = Satz("DSRA", "AAGER", "02", 223, (64, "12010180M123"), (84, Betrieb), (99, "P-0815"), (119, antrag.Id.ToString()), (189, "01NNNJ")) + dbra;
            var unbekannt = Satz("DSRA", "AAGER", "02", 223, (64, "13010180M456"), (84, Betrieb), (99, "P-4711"), (189, "01NJNJ"))
                + Zeile(125, (1, "DBNA"), (5, "Fremd"), (35, "Max")) + dbra;
            var antwort = MessageInfo.Create(Message.Read(Latin1.GetBytes(Datei("01", "AAGER", erstattet, unbekannt))), "EAAG0000054");

            using (var dbAction = new DbAction())
            {
                var import = new ImportAag201701(dbAction.Session, mandant);
                Assert.Equal(ImportStatus.PartialFailure, import.Import(antwort, new[] { person.Firma }).Status);
                Assert.StartsWith("Eine Rückmeldung für Person Fremd, Max (Personalnummer P-4711) kann nicht zugeordnet werden.", import.ErrorMessages.Single());
                dbAction.Transaction.Commit();
            }

            using (var dbAction = new DbAction(false))
            {
                Assert.Equal((int)OnlineErstattungHelper.EErstattungsStatus.Abgelehnt, dbAction.Session.Get<EntgeltErstattung>(antrag.Id).Status);
                var meldung = dbAction.Session.Query<FirmaMeldungGKV>().Single();
                Assert.Equal((person.Id, 123.45, 100.0, "01"), (meldung.Person.Id, meldung.ErstattungsbetragBeantragter, meldung.ErstattungsbetragFestgestellt, meldung.GrundAbweichung));
            }
        }

        [Fact]
        public void A_UV_master_data_reply_stores_the_member_data_of_the_request_it_answers()
        {
            Datenbank();
            var mitglied = Speichern(new BerufsgenossenschaftMitgliedsdaten { Mitgliedsnummer = "4711", Jahr = 2026, Status = UVMessageStatus.Sent, VorgangsIdVorlaeufig = "V-1" });
            var dssd = Satz("DSSD", "UVSDD", "01", 155, (84, "V-1"), (104, "03"), (106, "2026"), (110, "4711"), (130, "0000012345"), (140, "2026010120261231"))
                + Zeile(103, (1, "DBGT"), (5, "55556666"), (20, "0815"), (28, "Bäckereien"), (88, "20260101"));
            var antwort = Message.Read(Latin1.GetBytes(Datei("01", "UVSDD", dssd)));

            using (var dbAction = new DbAction())
            {
                Assert.True(new UvStammdatenImport(dbAction.Session, antwort, "EUVU0000055").ExecuteImport());
                dbAction.Transaction.Commit();
            }

            using (var dbAction = new DbAction(false))
            {
                var daten = dbAction.Session.Get<BerufsgenossenschaftMitgliedsdaten>(mitglied.Id);
                Assert.Equal((UVMessageStatus.RückmeldungVorhanden, "V-1", 3, 12345, new DateTime(2026, 12, 31)), (daten.Status, daten.VorgangsId, daten.LfdNr, daten.Beitragsmassstab, daten.GueltigBis));
                var gefahrtarif = daten.Ruckmeldungen.Single().Gefahrentarifstellen.Single();
                Assert.Equal(("0815", "Bäckereien", "55556666"), (gefahrtarif.Nummer, gefahrtarif.Name, gefahrtarif.UVBetriebsnummer));
                Assert.Equal("EUVU0000055", dbAction.Session.Query<ProtokollUVMeldung>().Single().DateiNummer);
            }
        }

        [Fact]
        public void A_queued_file_shows_its_details_and_message_and_a_sent_one_is_offered_again_only_once_it_is_rejected()
        {
            Uebernehmen(Datenbank(), (EveMeldeDatenVerfahrensKuerzel.DUA, "EDUA0000042", Deuev()));
            var id = Sendung("EDUA0000042").EveDatenSendungId;

            Assert.Equal(new[] { "Dateiname: EDUA0000042", "Verfahren: DEÜV-Meldung", "Datei wurden noch nicht versendet, es liegt keine Verarbeitungsbestätigung vor." },
                EveMain.Instance.EveGetSvDetails(id).Document.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            var meldung = EveMain.Instance.GetMessageInfo(id);
            Assert.Equal((EveMeldeDatenVerfahrensKuerzel.DUA, "12345678A123"), (meldung.Verfahren, meldung.Message.DSMEV05.Single().VSNR));
            Assert.Equal("Die Datei ist bereits zum Versand bereitgestellt.", EveMain.Instance.UeberpruefeErneuteBereitstellung(id).Grund);

            foreach (var (status, moeglich, grund) in new[]
            {
                (EveVersandStatus.Gesendet, false, "Die Datei wurde versandt, die Quittung steht noch aus."),
                (EveVersandStatus.Abgewiesen, true, "Die Datei wurde von der Annahmestelle abgewiesen."),
            })
            {
                using (var dbAction = new DbAction())
                {
                    dbAction.Session.Get<EveDatenSendung>(id).VersandStatus = status;
                    dbAction.Transaction.Commit();
                }

                var info = EveMain.Instance.UeberpruefeErneuteBereitstellung(id);
                Assert.Equal((moeglich, grund), (info.Moeglich, info.Grund));
            }

            using (var dbAction = new DbAction())
            {
                dbAction.Session.Get<EveDatenSendung>(id).Verfahren = EveUebertragungsVerfahren.Email;
                dbAction.Transaction.Commit();
            }

            Assert.EndsWith("Da diese Datei per E-Mail verschickt wird, stehen auch nach dem Versand keine Fehlerdetails zur Verfügung", EveMain.Instance.EveGetSvDetails(id).Document);
        }

        [Fact]
        public void An_error_of_the_library_in_the_settings_console_lands_in_the_database_log()
        {
            Speichern(new EveImport { Mandant = Datenbank(), Method = EveMeldeDatenVerfahrensKuerzel.DUA, Status = EveImportStatus.Neu, FileName = "EDUA0000044", Data = Latin1.GetBytes("keine Meldedatei"), Created = DateTime.Now });

            var console = SettingsTests.SettingsConsole(_installation, "import Eve\nprint(Eve.EveMain.Instance.LoadMeldeDaten())\nEve.EveMain.Instance.EveGetSvDetails(4711)\n", "--interactive");
            Assert.Equal(0, console.ExitCode);
            Assert.Contains("Übernahme der Meldedatei EDUA0000044 fehlgeschlagen", console.Output);

            using (var dbAction = new DbAction(false))
            {
                var eintraege = dbAction.Session.Query<EveLog>().Where(x => x.Level == "ERROR").OrderBy(x => x.Date).ToList();
                Assert.Equal(new[] { "Übernahme der Meldedatei EDUA0000044 fehlgeschlagen", "Datensatz nicht gefunden (ID 4711)" }, eintraege.Select(x => x.Message));
                Assert.Equal(("Eve.EveMain:LoadMeldeDaten", "Eve.EveMain:EveGetSvDetails"), (eintraege[0].Modul, eintraege[1].Modul));
                Assert.Contains("Line 1 matches no record of the stream.", eintraege[0].Exception);
            }
        }
    }
}
