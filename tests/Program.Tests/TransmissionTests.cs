using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Eve;
using Eve.BackgroundTasks;
using Eve.Crypt;
using Eve.Uebertragung;
using Eve.Uebertragung.Dsrv;
using FirebirdSql.Data.FirebirdClient;
using NHibernate.Linq;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Quanedex.Entities;
using Quanedex.Entities.Enums;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The stand-in server on free loopback ports, reached as the product reaches the internet: through its proxy setting, its
    /// TLS certificate accepted by fingerprint, the GKV server over HTTP with encrypted queries. It knows the receiving
    /// office 44445555 besides the DSRV and the GKV servers. The transfers are logged in the database.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string Krankenkasse = "44445555";
        private readonly Process _server;

        public StandIn()
        {
            var proxyPort = Installation.FreePort();
            _server = Installation.StartStandInServer(out _, $"--proxy-port {proxyPort} --annahmestelle {Krankenkasse}");
            var fingerprint = _server.StandardOutput.ReadLine().Split(' ').Last();
            new System.Threading.Thread(() => _server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();

            DConfiguration.SysProxyEnabled = true;
            DConfiguration.SysProxyType = DSystemProxyType.Http;
            DConfiguration.SysProxyServer = "127.0.0.1";
            DConfiguration.SysProxyPort = proxyPort;
            DConfiguration.SysCertExceptionFingerprints = fingerprint;
            Quanedex.Common.Initialization.Initialization.InitCertValidation();
            DConfiguration.OluempUseHttpInsteadOfHttps = true;
            DConfiguration.OluempLogExtraTransmissions = true;
            DConfigurationDb.SetValue("OluempInstallCertificates", "False");
        }

        public void Dispose()
        {
            DConfiguration.SysProxyEnabled = false;
            DConfiguration.SysCertExceptionFingerprints = null;
            DConfiguration.OluempUseHttpInsteadOfHttps = false;
            DConfiguration.OluempLogExtraTransmissions = false;
            DConfigurationDb.SetValue("OluempInstallCertificates", null);
            FbConnection.ClearAllPools();
            File.Delete(FbUtil.GetFbDbFileName(DConfiguration.SysDbDir));
            _server.Kill();
            _server.Dispose();
        }
    }

    [Collection(nameof(Installation))]
    public class TransmissionTests : IClassFixture<StandIn>
    {
        private const string Absender = "98765432";
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly Mandant _mandant;

        public TransmissionTests()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            _ = EveMain.Instance;
            var absender = new AbsenderOnlineversand { Betriebsnummer = Absender, Name1 = "Lohnbüro", Email = "lohn@example.org" };
            _mandant = new Mandant { Name = "Bäckerei Muster", Absender = absender };
            absender.Mandanten.Add(_mandant);
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                session.Save(absender);
                session.Save(_mandant);
                session.Flush();
            }

            var entry = CertStoreDatabase.CreateCert(absender, CertStoreEntryType.P12, EveCertStoreStatus.Valid);
            CertStoreDatabase.SaveP12(entry, EveTests.Certificate("Lohnbüro").Export(X509ContentType.Pkcs12, "geheim"), null, CertStoreDatabase.FromString("geheim"));
        }

        /// <summary>
        /// A DEUEV file EDUA00000nn from the sender to the receiver with a DSME (version 05) per insurance number and record id.
        /// </summary>
        private int Einreihen(int nummer, string empfaenger, string grund, params (string Vsnr, int Id)[] meldungen)
        {
            var erstellt = $"20261210120000{nummer:D6}";
            (int, string)[] Kopf(string kennung, string version) => new[] { (1, kennung), (5, "DEUEV"), (10, Absender), (25, empfaenger), (40, version), (42, erstellt), (62, "0"), (63, "0") };
            var saetze = new[]
                {
                    MessageTests.Zeile(150, (1, "VOSZ"), (5, "AGDEU"), (10, Absender), (25, empfaenger), (40, "01"), (42, erstellt), (64, nummer.ToString("D6")), (70, "Lohnbüro")),
                    MessageTests.Zeile(415, Kopf("DSKO", "04").Concat(new[] { (64, Absender), (79, "0001234"), (86, "00000001"), (94, "Lohnbüro Muster"), (184, "12345") }).ToArray()),
                }
                .Concat(meldungen.Select(m => MessageTests.Zeile(250, Kopf("DSME", "05").Concat(new[] { (64, m.Vsnr), (163, "101"), (166, grund), (171, "NNNNNNNNNNN"), (201, m.Id.ToString()) }).ToArray())))
                .ToList();
            saetze.Add(MessageTests.Zeile(110, (1, "NCSZ"), (10, Absender), (25, empfaenger), (40, "01"), (42, erstellt), (64, nummer.ToString("D6")), (70, (saetze.Count + 1).ToString("D7"))));
            return Einreihen($"EDUA{nummer:D7}", EveMeldeDatenVerfahrensKuerzel.DUA, Latin1.GetBytes(string.Join("\r\n", saetze) + "\r\n"));
        }

        private int Einreihen(string name, EveMeldeDatenVerfahrensKuerzel verfahren, byte[] daten)
        {
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                session.Save(new EveImport { Mandant = session.Load<Mandant>(_mandant.Id), Method = verfahren, Status = EveImportStatus.Neu, FileName = name, Data = daten, Created = DateTime.Now });
                session.Flush();
            }

            Assert.Equal(1, EveMain.Instance.LoadMeldeDaten());
            return Laden(s => s.Query<EveDatenSendung>().Single(x => x.MeldeDaten.DateiName == name).EveDatenSendungId);
        }

        private static T Laden<T>(Func<NHibernate.ISession, T> query)
        {
            using (var session = EveMain.SessionFactory.OpenSession())
                return query(session);
        }

        private static int Meldung()
        {
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                var meldung = new DeuevMeldung();
                session.Save(meldung);
                session.Flush();
                return meldung.Id;
            }
        }

        [Fact]
        public void The_receiving_offices_certificates_are_loaded_from_the_trust_centre_list()
        {
            EveMain.Instance.LoadAnnahmeAgvs();

            var geladen = Laden(s => s.Query<EveCertStore>().Where(x => x.CertStoreType == LoadAnnahmeAgv.CertStoreType).Select(x => x.CertStoreBn).ToList());
            Assert.Equal(new[] { "17625773", "19878051", "44445555", "66667777" }, geladen.OrderBy(x => x));
            Assert.Equal(4, Laden(s => s.Query<EveAnnahmeAgv>().Count()));
        }

        [Fact]
        public void A_DEUEV_message_goes_to_the_GKV_server_and_FetchAllResponses_stores_and_acknowledges_its_result()
        {
            EveMain.Instance.LoadAnnahmeAgvs();
            var richtig = Meldung();
            var falsch = Meldung();
            var id = Einreihen(42, StandIn.Krankenkasse, "10", ("12010180M002", richtig), ("12010180M003", falsch));

            Assert.Equal(EveMain.EveSvSendReturnCode.Ok, EveMain.Instance.EveSvSend(id));
            var gesendet = Laden(s => s.Get<EveDatenSendung>(id));
            Assert.Equal(EveVersandStatus.Gesendet, gesendet.VersandStatus);
            Assert.Equal("Kom-Server", Laden(s => s.Get<EveDatenSendung>(id).ProtocolEntry.DestinationEmail));
            var anfrage = Laden(s => s.CreateSQLQuery("SELECT CONTENT FROM BLOB_STORE WHERE BLOB_NAME = :name")
                .SetString("name", s.Get<EveDatenSendung>(id).Uebertragungen.Single().Daten1).UniqueResult<byte[]>());
            Assert.Contains("EDUA0000042", Encoding.UTF8.GetString(anfrage));

            new FetchAllResponses().Execute();

            Assert.Equal(EveVersandStatus.Abgewiesen, Laden(s => s.Get<EveDatenSendung>(id).VersandStatus));
            var antwort = Laden(s => s.Query<EveDatenSendungErgSv>().Single(x => x.DatenSendung.EveDatenSendungId == id).Daten);
            Assert.Contains("DBFEDSME021", Latin1.GetString(antwort));
            Assert.Empty(Laden(s => s.Query<EveServerFeedback>().Where(x => x.IsAckRequired).ToList()));
            Assert.Equal(DeuevMessageStatus.Fehler, Laden(s => s.Get<DeuevMeldung>(falsch).Status));
            Assert.Equal("DSME021", Laden(s => s.Get<DeuevMeldung>(falsch).MeldungFehlerlisteVersaende.Single().AlternativeFehlernummer));
            Assert.Equal(0, (int)Laden(s => s.Get<DeuevMeldung>(richtig).Status));

            Assert.Empty(EveMain.Instance.EveSvReceiveKomServerResponses(Laden(s => s.Get<Mandant>(_mandant.Id)), EveUebertragungsVerfahren.ExtraSvMeldung, EveMeldeDatenVerfahrensKuerzel.DUA));
        }

        [Fact]
        public void A_DEUEV_immediate_report_goes_to_the_DSRV_and_its_result_is_fetched_and_acknowledged()
        {
            EveMain.Instance.LoadAnnahmeAgvs();
            var id = Einreihen(44, DsrvTransferMethodHandler.ReceiverID, "20", ("12010180M002", Meldung()));
            Assert.Equal(EveUebertragungsVerfahren.ExtraSofortMeldung, Laden(s => s.Get<EveDatenSendung>(id).Verfahren));

            Assert.Equal(EveMain.EveSvSendReturnCode.Ok, EveMain.Instance.EveSvSend(id));
            Assert.Equal("DSRV-Server", Laden(s => s.Get<EveDatenSendung>(id).ProtocolEntry.DestinationEmail));

            var mandant = Laden(s => s.Get<Mandant>(_mandant.Id));
            Assert.Single(EveMain.Instance.EveSvReceiveKomServerResponses(mandant, EveUebertragungsVerfahren.ExtraSofortMeldung, EveMeldeDatenVerfahrensKuerzel.DUA));
            Assert.Equal(EveVersandStatus.Erfolgreich, Laden(s => s.Get<EveDatenSendung>(id).VersandStatus));
            Assert.Empty(EveMain.Instance.EveSvReceiveKomServerResponses(mandant, EveUebertragungsVerfahren.ExtraSofortMeldung, EveMeldeDatenVerfahrensKuerzel.DUA));
        }

        /// <summary>
        /// The client's receive command on a sent message: a second EveSvSend collects and acknowledges its results.
        /// </summary>
        [Fact]
        public void A_second_EveSvSend_of_a_sent_message_collects_its_results_instead_of_sending_it_again()
        {
            EveMain.Instance.LoadAnnahmeAgvs();
            var id = Einreihen(47, StandIn.Krankenkasse, "10", ("12010180M003", Meldung()));
            EveMain.Instance.EveSvSend(id);

            Assert.Equal(EveMain.EveSvSendReturnCode.Ok, EveMain.Instance.EveSvSend(id));
            Assert.Equal(EveVersandStatus.Abgewiesen, Laden(s => s.Get<EveDatenSendung>(id).VersandStatus));
            Assert.Single(Laden(s => s.Get<EveDatenSendung>(id).Uebertragungen.Where(x => x.Art == EveUebertragungsArt.Versenden).ToList()));
            Assert.Empty(Laden(s => s.Query<EveServerFeedback>().Where(x => x.IsAckRequired).ToList()));
        }

        /// <summary>
        /// Results fetched by a handler's query alone are due for acknowledgement; each server gets its own acknowledgements.
        /// </summary>
        [Fact]
        public void Due_acknowledgements_are_sent_to_the_GKV_server_and_to_the_DSRV()
        {
            EveMain.Instance.LoadAnnahmeAgvs();
            var gkv = Einreihen(45, StandIn.Krankenkasse, "10", ("12010180M002", Meldung()));
            var dsrv = Einreihen(46, DsrvTransferMethodHandler.ReceiverID, "20", ("12010180M002", Meldung()));
            foreach (var id in new[] { gkv, dsrv })
            {
                EveMain.Instance.EveSvSend(id);
                using (var session = EveMain.SessionFactory.OpenSession())
                using (var transaction = session.BeginTransaction())
                {
                    var datenSendung = session.Get<EveDatenSendung>(id);
                    var handler = TransferHandlerFactories.GetFactory(datenSendung.Verfahren, datenSendung.MeldeDaten.VerfahrensKuerzel).CreateHandler(EveMain.Instance, session);
                    Assert.True(handler.QueryProcessingResult(new[] { datenSendung }).Single().IsAckRequired);
                    transaction.Commit();
                }
            }

            bool Offen(int id) => Laden(s =>
            {
                var paket = s.Get<EveDatenSendung>(id).ErgaenzungSv.Single().PackageId;
                return s.Query<EveServerFeedback>().Any(x => x.IsAckRequired && x.TrackingId == paket);
            });
            EveMain.Instance.EveSvSendQuittungen(_mandant.Id);
            Assert.False(Offen(gkv));
            Assert.True(Offen(dsrv));
            EveMain.Instance.EveSofortSendQuittungen(_mandant.Id);
            Assert.False(Offen(dsrv));
            var mandant = Laden(s => s.Get<Mandant>(_mandant.Id));
            Assert.Empty(EveMain.Instance.EveSvReceiveKomServerResponses(mandant, EveUebertragungsVerfahren.ExtraSofortMeldung, EveMeldeDatenVerfahrensKuerzel.DUA));
            Assert.Empty(EveMain.Instance.EveSvReceiveKomServerResponses(mandant, EveUebertragungsVerfahren.ExtraSvMeldung, EveMeldeDatenVerfahrensKuerzel.DUA));
        }

        /// <summary>
        /// Own XML files as the payroll program leaves them: an A1 application (EA101…) to the DSRV or a health insurer, an rvBEA
        /// registration (EA131…) to the DSRV. The DSRV's answers come with FetchAllResponses, the health insurer's with the
        /// handler's query or the client's receive command (EveSvSend on the sent record), which keeps the answer's text;
        /// an application without a valid insurance number is refused.
        /// </summary>
        [Theory]
        [InlineData(51, "A101", DsrvTransferMethodHandler.ReceiverID, "12010180M002", "Der A1-Antrag A1-51 wurde bewilligt.", false)]
        [InlineData(52, "A101", StandIn.Krankenkasse, "12010180M002", "Der A1-Antrag A1-52 wurde bewilligt.", true)]
        [InlineData(53, "A101", StandIn.Krankenkasse, "12010180M003", "Der A1-Antrag A1-53 wurde abgelehnt.", false)]
        [InlineData(54, "A131", DsrvTransferMethodHandler.ReceiverID, "12010180M002", "Die Meldung wurde an die zugehörige Stelle weitergeleitet.", false)]
        public void An_A1_application_or_an_rvBEA_registration_is_sent_and_its_answer_fetched(int nummer, string kuerzel, string empfaenger, string vsnr, string antwort, bool empfangsbefehl)
        {
            EveMain.Instance.LoadAnnahmeAgvs();
            var (wurzel, fachdaten) = kuerzel == "A101" ? ("A101", "A1AntragEntsendung") : ("Registrierung", "Anforderung");
            var xml = $"<{wurzel}><Vorlaufsatz><Verfahrensmerkmal>{kuerzel}</Verfahrensmerkmal><Absendernummer>{Absender}</Absendernummer>"
                + $"<Empfaengernummer>{empfaenger}</Empfaengernummer><Datum_Erstellung>{DateTime.Today:yyyy-MM-dd}</Datum_Erstellung><Dateifolgenummer>{nummer:D6}</Dateifolgenummer></Vorlaufsatz>"
                + $"<{fachdaten}><Steuerungsdaten><Datensatz_ID>A1-{nummer}</Datensatz_ID></Steuerungsdaten><Vsnr>{vsnr}</Vsnr></{fachdaten}></{wurzel}>";
            var id = Einreihen($"E{kuerzel}{nummer:D7}", EveMeldeDatenVerfahrensKuerzel.Unknown, Encoding.UTF8.GetBytes(xml));
            var (verfahren, uebertragung) = Laden(s => (s.Get<EveDatenSendung>(id).MeldeDaten.VerfahrensKuerzel, s.Get<EveDatenSendung>(id).Verfahren));

            Assert.Equal(EveMain.EveSvSendReturnCode.Ok, EveMain.Instance.EveSvSend(id));
            Assert.Equal(EveVersandStatus.Gesendet, Laden(s => s.Get<EveDatenSendung>(id).VersandStatus));
            var mandant = Laden(s => s.Get<Mandant>(_mandant.Id));
            if (empfangsbefehl)
                Assert.Equal(EveMain.EveSvSendReturnCode.Ok, EveMain.Instance.EveSvSend(id));
            else
            {
                new FetchAllResponses().Execute();
                if (uebertragung == EveUebertragungsVerfahren.ExtraGkv)
                    Assert.Single(EveMain.Instance.EveSvReceiveKomServerResponses(mandant, uebertragung, verfahren));
            }

            Assert.Equal((EveVersandStatus.Erfolgreich, antwort), Laden(s => (s.Get<EveDatenSendung>(id).VersandStatus, s.Get<EveDatenSendung>(id).ProtocolEntry.Response)));
            Assert.Empty(EveMain.Instance.EveSvReceiveKomServerResponses(mandant, uebertragung, verfahren));
        }

        [Fact]
        public void A_message_for_an_office_without_certificate_fails_with_the_products_message()
        {
            EveMain.Instance.LoadAnnahmeAgvs();
            var id = Einreihen(43, "12121212", "10", ("12010180M002", 1));

            var fehler = Assert.Throws<InvalidOperationException>(() => EveMain.Instance.EveSvSend(id));
            Assert.Equal("Für den Empfänger 12121212 ist kein Zertifikat hinterlegt. Ist die Liste der Annahmestellen-Zertifikate aktuell?", fehler.Message);
        }
    }
}
