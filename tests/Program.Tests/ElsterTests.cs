using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Eve;
using Eve.Crypt;
using Eve.DB;
using Eve.Exception;
using Quanedex.Entities;
using Quanedex.Entities.Settings;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Wage-tax messages (LStA, LStB) queued from the import table, sent through the ERiC stand-in and their receipt
    /// collected, on a fresh database each.
    /// </summary>
    [Collection(nameof(Installation))]
    public class ElsterTests
    {
        private const string Kopf = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Elster xmlns=\"http://www.elster.de/elsterxml/schema/v11\"><DatenTeil><Nutzdatenblock>"
            + "<NutzdatenHeader version=\"11\"><NutzdatenTicket>42</NutzdatenTicket><Empfaenger id=\"F\">9198</Empfaenger>"
            + "<Hersteller><ProduktName>Lohnabzug</ProduktName><ProduktVersion>1.0</ProduktVersion></Hersteller>"
            + "<DatenLieferant>Lohnbüro Muster</DatenLieferant></NutzdatenHeader><Nutzdaten>";

        private const string Fuss = "</Nutzdaten></Nutzdatenblock></DatenTeil></Elster>";

        private static string Lsta(string steuerfall) => Kopf
            + "<Anmeldungssteuern art=\"LStA\" version=\"202601\"><DatenLieferant><Name>Lohnbüro Muster</Name></DatenLieferant>"
            + steuerfall + "</Anmeldungssteuern>" + Fuss;

        private static readonly string Anmeldung = Lsta("<Steuerfall><Lohnsteueranmeldung><Jahr>2026</Jahr><Zeitraum>01</Zeitraum>"
            + "<Steuernummer>9198012345678</Steuernummer><Kz42>1234,56</Kz42></Lohnsteueranmeldung></Steuerfall>");

        private static string Bescheinigung(string name) => "<Lohnsteuerbescheinigung version=\"000001\"><Allgemein><Zuflussjahr>2026</Zuflussjahr>"
            + $"<Name>{name}</Name><Bruttoarbeitslohn>3000000</Bruttoarbeitslohn></Allgemein></Lohnsteuerbescheinigung>";

        /// <summary>Two certificates and one repeated: the receipt reports the repeated one as not processed.</summary>
        private static readonly string Bescheinigungen = Kopf + Bescheinigung("Erika Muster") + Bescheinigung("Max Muster") + Bescheinigung("Erika Muster") + Fuss;

        private readonly Installation _installation;

        public ElsterTests(Installation installation)
        {
            _installation = installation;
            Environment.SetEnvironmentVariable("QUANEDEX_ERIC_ABLAGE", Path.Combine(installation.Root, "eric"));
        }

        /// <summary>
        /// A fresh program database with one client whose sender has an ELSTER certificate file, set to be used.
        /// </summary>
        private static Mandant Datenbank()
        {
            var mandant = EveLibraryTests.Datenbank();
            using (var dbAction = new DbAction())
            {
                dbAction.Session.Save(new EveSettings { Elster = new ElsterSettings { Mode = ElsterAuthenticationMode.Basic } });
                dbAction.Transaction.Commit();
            }

            var certificate = EveTests.Certificate("Lohnbuero");
            var entry = CertStoreDatabase.CreateCert(mandant.Absender, CertStoreEntryType.Elster, EveCertStoreStatus.Valid);
            CertStoreDatabase.SaveP12(entry, certificate.Export(X509ContentType.Pkcs12, "PIN"), null, CertStoreDatabase.FromString("PIN"));
            return mandant;
        }

        /// <summary>
        /// Queues the documents as the payroll program hands them over: rows of the import table that Eve takes over.
        /// </summary>
        private static EveDatenSendung[] Uebernehmen(Mandant mandant, params (EveMeldeDatenVerfahrensKuerzel Verfahren, string Name, string Xml)[] dokumente)
        {
            using (var dbAction = new DbAction())
            {
                foreach (var (verfahren, name, xml) in dokumente)
                {
                    dbAction.Session.Save(new EveImport { Mandant = mandant, Method = verfahren, Status = EveImportStatus.Neu, FileName = name, Data = Encoding.UTF8.GetBytes(xml), Created = DateTime.Now });
                }

                dbAction.Transaction.Commit();
            }

            Assert.Equal(dokumente.Length, EveMain.Instance.LoadMeldeDaten());
            return dokumente.Select(x => Sendung(x.Name)).ToArray();
        }

        private static EveDatenSendung Sendung(string dateiName)
        {
            using (var dbAction = new DbAction())
            {
                var sendung = dbAction.Session.Query<EveMeldeDaten>().Single(x => x.DateiName == dateiName).DatenSendung;
                NHibernate.NHibernateUtil.Initialize(sendung.DatenFehler);
                NHibernate.NHibernateUtil.Initialize(sendung.UebertragungenElster);
                return sendung;
            }
        }

        [Fact]
        public void An_LStA_and_an_LStB_are_queued_after_the_check_and_a_document_that_fails_it_is_kept_with_the_rule_it_breaks()
        {
            var mandant = Datenbank();

            var sendungen = Uebernehmen(mandant,
                (EveMeldeDatenVerfahrensKuerzel.LSA, "LA0000042.xml", Anmeldung),
                (EveMeldeDatenVerfahrensKuerzel.LSB, "LB0000043.xml", Bescheinigungen),
                (EveMeldeDatenVerfahrensKuerzel.LSA, "LA0000044.xml", Lsta(string.Empty)));

            Assert.Equal(new[] { EveVersandStatus.Bereitgestellt, EveVersandStatus.Bereitgestellt, EveVersandStatus.Fehlerhaft }, sendungen.Select(x => x.VersandStatus).ToArray());
            Assert.All(sendungen, x => Assert.Equal(EveUebertragungsVerfahren.Elster, x.Verfahren));
            Assert.Equal(new[] { EveMeldeDatenVerfahrensKuerzel.LSA, EveMeldeDatenVerfahrensKuerzel.LSB }, sendungen.Take(2).Select(x => x.MeldeDaten.VerfahrensKuerzel).ToArray());
            Assert.Equal(new[] { "0000042", "Lohnbüro Muster" }, new[] { sendungen[0].MeldeDaten.DateiNummer, sendungen[0].MeldeDaten.AbsenderName });
            Assert.Empty(sendungen[1].DatenFehler);
            Assert.Equal("S0305 (SteuerfallVorhanden): Die Anmeldungssteuern enthalten keinen Steuerfall.", sendungen[2].DatenFehler.Single().FehlerText);
        }

        [Fact]
        public void Sending_stores_the_ticket_and_the_answer_and_a_document_the_stand_in_rejects_stays_unsent_with_its_error()
        {
            var mandant = Datenbank();
            // Another sender, first by company number and without a certificate: the client's own sender signs.
            using (var dbAction = new DbAction())
            {
                dbAction.Session.Save(new AbsenderOnlineversand { Betriebsnummer = "00000001", Name1 = "Lohnbüro Fremd" });
                dbAction.Transaction.Commit();
            }

            var sendungen = Uebernehmen(mandant,
                (EveMeldeDatenVerfahrensKuerzel.LSA, "LA0000042.xml", Anmeldung),
                (EveMeldeDatenVerfahrensKuerzel.LSB, "LB0000043.xml", Bescheinigungen));

            foreach (var sendung in sendungen)
            {
                EveMain.Instance.EveSvSend(sendung.EveDatenSendungId);
            }

            var lsta = Sendung("LA0000042.xml");
            var lstb = Sendung("LB0000043.xml");
            Assert.Equal(EveVersandStatus.Erfolgreich, lsta.VersandStatus);
            Assert.Equal(EveVersandStatus.Gesendet, lstb.VersandStatus);
            foreach (var sendung in new[] { lsta, lstb })
            {
                var uebertragung = sendung.UebertragungenElster.Single();
                Assert.Equal(32, sendung.TransferTicket.Length);
                Assert.Equal(sendung.TransferTicket, uebertragung.TransferTicket);
                Assert.Contains("Daten wurden erfolgreich angenommen.", uebertragung.Response);
                Assert.False(sendung.ProtocolEntry.IsError);
            }

            // A queued LStA whose document has lost its tax case: ERiC refuses it before sending, the record stays queued.
            using (var dbAction = new DbAction())
            {
                dbAction.Session.Get<EveDatenSendung>(lsta.EveDatenSendungId).MeldeDaten.Daten = Encoding.UTF8.GetBytes(Lsta(string.Empty));
                dbAction.Session.Get<EveDatenSendung>(lsta.EveDatenSendungId).VersandStatus = EveVersandStatus.Bereitgestellt;
                dbAction.Transaction.Commit();
            }

            var fehler = Assert.ThrowsAny<ElsterException>(() => EveMain.Instance.EveSvSend(lsta.EveDatenSendungId));
            Assert.Equal("S0305 (SteuerfallVorhanden): Die Anmeldungssteuern enthalten keinen Steuerfall.", fehler.Message);
            Assert.Equal(EveVersandStatus.Bereitgestellt, Sendung("LA0000042.xml").VersandStatus);
            Assert.Single(Sendung("LA0000042.xml").UebertragungenElster);
        }

        [Fact]
        public void The_receipt_of_a_sent_LStB_is_collected_after_the_waiting_time_with_the_certificate_it_did_not_process()
        {
            var mandant = Datenbank();
            var id = Uebernehmen(mandant, (EveMeldeDatenVerfahrensKuerzel.LSB, "LB0000043.xml", Bescheinigungen)).Single().EveDatenSendungId;
            EveMain.Instance.EveSvSend(id);

            Assert.Throws<ElsterRecieveDateException>(() => EveMain.Instance.EveSvSend(id));
            using (var dbAction = new DbAction())
            {
                dbAction.Session.Get<EveDatenSendung>(id).UebertragungenElster.Single().Timestamp = DateTime.Now.AddHours(-3);
                dbAction.Transaction.Commit();
            }

            var nichtVerarbeitet = Assert.Throws<Eve.Exception.Elena.ElenaSendException>(() => EveMain.Instance.EveSvSend(id));
            Assert.Equal("1 Daten konnten nicht erfolgreich abgeholt werden.", nichtVerarbeitet.Message);
            var sendung = Sendung("LB0000043.xml");
            Assert.Equal(EveVersandStatus.Fehlgeschlagen, sendung.VersandStatus);
            var fehler = sendung.DatenFehler.Single();
            Assert.Equal("S0402", fehler.FehlerCode);
            Assert.StartsWith("Der Datensatz 3 (Lohnsteuerbescheinigung)", fehler.FehlerText);
            Assert.True(sendung.ProtocolEntry.IsAcknowledged);

            // The receipt was confirmed: the stand-in holds nothing more to collect.
            Assert.Empty(Directory.GetFiles(Path.Combine(_installation.Root, "eric", sendung.TransferTicket)));
        }

        [Fact]
        public void The_transfer_certificate_comes_from_the_sender_the_certificate_file_or_a_smart_card_that_is_not_there()
        {
            var mandant = Datenbank();
            var settings = new EveSettings { Elster = new ElsterSettings { Mode = ElsterAuthenticationMode.Absender } };
            using (var absender = EveMain.Instance.CreateElsterTransferCertificate(settings, mandant.Absender))
            {
                Assert.True(absender.IsTemporary);
                Assert.Contains("CN=Lohnbüro Muster", new X509Certificate2(absender.GetPublicKey()).Subject);
            }

            settings.Elster.Mode = ElsterAuthenticationMode.Basic;
            using (var datei = EveMain.Instance.CreateElsterTransferCertificate(settings, mandant.Absender))
            {
                Assert.False(datei.IsTemporary);
                Assert.Contains("CN=Lohnbuero", new X509Certificate2(datei.GetPublicKey()).Subject);
            }

            settings.Elster.Mode = ElsterAuthenticationMode.Plus;
            settings.Elster.SignatureCertificate = new CertificateSelectorSig { Driver = "gdpkcs11.dll" };
            Assert.Equal("Es wurde kein gültiger Treiber für die Smartcard ausgewählt.",
                Assert.ThrowsAny<ApplicationException>(() => EveMain.Instance.CreateElsterTransferCertificate(settings, mandant.Absender)).Message);

            var treiber = Path.Combine(_installation.Root, "libpkcs11.so");
            File.WriteAllBytes(treiber, new byte[0]);
            settings.Elster.SignatureCertificate.Driver = treiber;
            Assert.Contains("kein Sicherheitstoken gefunden",
                Assert.ThrowsAny<ApplicationException>(() => EveMain.Instance.CreateElsterTransferCertificate(settings, mandant.Absender)).Message);
        }
    }
}
