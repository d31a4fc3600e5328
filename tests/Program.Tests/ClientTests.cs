using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Eve;
using Eve.Crypt;
using FastReport;
using Microsoft.Win32;
using NHibernate.Linq;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.Dialogs.Reports.Rv.A1;
using Quanedex.Common.FbUtils;
using Quanedex.Common.OSTC;
using Quanedex.Common.OSTC.V1;
using Quanedex.Entities;
using Quanedex.Lohn.Common.Legacy;
using SocialInsurance.Germany.Messages.Pocos;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The Eve client's jobs below its windows (WPF does not run here): the steps the windows hand to the libraries.
    /// </summary>
    [Collection(nameof(Installation))]
    public class ClientTests
    {
        private static AbsenderOnlineversand Datenbank()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            _ = EveMain.Instance;
            var absender = new AbsenderOnlineversand
            {
                Betriebsnummer = "11112222", Name1 = "Muster GmbH", Ansprechpartner = "Erika Muster", Strasse = "Hauptstraße 1",
                PLZ = "12345", Ort = "Musterstadt", Telefon = "0123 4567", Email = "lohn@muster.example",
            };
            using (var session = EveMain.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.Save(absender);
                var mandant = new Mandant { Name = "Muster GmbH", Absender = absender };
                session.Save(mandant);
                absender.Mandanten.Add(mandant);
                transaction.Commit();
            }

            return absender;
        }

        [Fact]
        public void The_client_starts_only_with_a_sender_whose_data_are_complete()
        {
            var absender = Datenbank();
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                var loaded = Absender.GetAbsenderOnlineversandDaten(session);
                Assert.Equal(absender.Betriebsnummer, loaded.Betriebsnummer);
                Assert.True(Absender.IsValid(loaded));
                loaded.Telefon = " ";
                Assert.False(Absender.IsValid(loaded));
                loaded.Telefon = "0123 4567";
                loaded.Betriebsnummer = "1111222A";
                Assert.False(Absender.IsValid(loaded));
            }
        }

        /// <summary>
        /// The certificate request of the health-insurance settings: the application and its PKCS#10 request go to the
        /// trust centre (the stand-in), the request and its key are stored, the issued certificate is fetched and joined
        /// with the stored key; the follow-up application is signed with that certificate; a request that names another
        /// sender is refused with the trust centre's message.
        /// </summary>
        [Fact]
        public async Task A_certificate_request_is_answered_by_the_trust_centre_with_a_certificate_for_the_stored_key()
        {
            var absender = Datenbank();
            var password = CertStoreDatabase.FromString("Zertifikat!1");
            var antrag = new OSTCAntrag
            {
                Antragsteller = new OSTCAntragAntragsteller
                {
                    IK_BN = SenderId.FromBnr(absender.Betriebsnummer).ToString(), Firma = absender.Name1, Nachname = absender.Ansprechpartner,
                    Strasse = absender.Strasse, PLZ = absender.PLZ, Ort = absender.Ort, Telefon = absender.Telefon, Email = absender.Email,
                },
                Antragsinfo = new OSTCAntragAntragsinfo { Softwarehaus = OSTCClientInfo.Default.Manufacturer, Fachanwendung = OSTCClientInfo.Default.Product },
            };
            using (var server = Installation.StartStandInServer(out var port))
            {
                try
                {
                    Registry.SetValue(DConfiguration.InstallKey, "OstcServerUrl", $"http://127.0.0.1:{port}/ostc/");
                    using (var session = EveMain.SessionFactory.OpenSession())
                    {
                        var client = new OSTCClient(new OstcCertStore(session, absender), Network.Base.Production, Eve.Credentials.OstcV1);
                        var request = new Pkcs10Creator(antrag, CertStoreDatabase.ToString(password)).CreateRequest();
                        var application = await client.SendApplication(antrag, request, true);
                        application.Validate();
                        Assert.Equal(10, application.ReturnCode);

                        var entry = CertStoreDatabase.SaveRequest(CertStoreDatabase.CreateCert(absender, CertStoreEntryType.P12, EveCertStoreStatus.Requested),
                            request.CertRequestDer, Encoding.ASCII.GetBytes(request.PrivateKeyPem), password);
                        entry.CertStoreRequestId = application.OrderId;
                        using (var transaction = session.BeginTransaction())
                        {
                            session.Save(entry);
                            transaction.Commit();
                        }

                        var order = await client.QueryOrderStatus(SenderId.FromBnr(absender.Betriebsnummer), entry.CertStoreRequestId);
                        Assert.Equal(OSTCOrderStatus.Finished, order.Status);
                        var answer = (await client.DownloadCertificate(order.DownloadUrl)).Cast<X509Certificate2>().Single(x => x.Subject.Contains("OU=BN11112222"));
                        var certificate = PfxData.CreatePFX(answer.RawData, entry.CertStoreKey, CertStoreDatabase.DecryptPassword(entry.CertStorePwd), false);
                        Assert.True(PfxData.IsCertCryptWorking(certificate));
                        using (var transaction = session.BeginTransaction())
                        {
                            entry.CertStoreBlob = certificate.Export(X509ContentType.Pfx, CertStoreDatabase.ToString(password));
                            entry.CertStoreCert = answer.RawData;
                            entry.Status = EveCertStoreStatus.Valid;
                            transaction.Commit();
                        }

                        // The follow-up is signed with that certificate, read while the session is open, as the application window does.
                        OstcCertStore store;
                        using (var windowSession = EveMain.SessionFactory.OpenSession())
                        {
                            store = new OstcCertStore(windowSession, absender);
                        }

                        var followUp = await new OSTCClient(store, Network.Base.Production, Eve.Credentials.OstcV1)
                            .SendApplication(antrag, new Pkcs10Creator(antrag, "Folge!2").CreateRequest(), false);
                        Assert.Equal(11, followUp.ReturnCode);

                        var otherSender = new Pkcs10Creator(new OSTCAntrag { Antragsteller = new OSTCAntragAntragsteller { IK_BN = "BN99998888", Firma = "Andere GmbH", Nachname = "Andere" } }, "x").CreateRequest();
                        var refused = await Assert.ThrowsAsync<OSTCApplicationRequestException>(async () => (await client.SendApplication(antrag, otherSender, true)).Validate());
                        Assert.Contains("anderen Absender", refused.Message);
                    }
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void A_queued_message_deleted_as_the_outbox_view_deletes_it_is_gone_with_its_sending()
        {
            var mandant = Datenbank().Mandanten.Single();
            using (var session = EveMain.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.Save(new EveImport { Mandant = mandant, FileName = "EDUA0000042", Method = EveMeldeDatenVerfahrensKuerzel.DUA, Status = EveImportStatus.Neu, Created = DateTime.Now,
                                             Data = ClientReportTests.Datei("DEUEV", ClientReportTests.Dsme(typeof(DSME05), typeof(DBME05))) });
                transaction.Commit();
            }

            Assert.Equal(1, EveMain.Instance.LoadMeldeDaten());
            EveMeldeDaten meldeDaten;
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                meldeDaten = session.Query<EveMeldeDaten>().Single(x => x.DatenSendung.VersandStatus == EveVersandStatus.Bereitgestellt);
            }

            // EveDataViewSv.Delete: the record of the outbox grid, deleted in a new session.
            using (var session = EveMain.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                session.Delete(meldeDaten);
                transaction.Commit();
            }

            using (var session = EveMain.SessionFactory.OpenSession())
            {
                Assert.Equal((0, 0), (session.Query<EveMeldeDaten>().Count(), session.Query<EveDatenSendung>().Count()));
            }
        }

        [Fact]
        public void An_A1_application_is_printed_from_its_header_and_sender_marked_as_provisional_while_outgoing()
        {
            var absender = Datenbank();
            var a1 = "<A101><Vorlaufsatz><Verfahrensmerkmal>A101</Verfahrensmerkmal><Absendernummer>11112222</Absendernummer>"
                + "<Empfaengernummer>66667777</Empfaengernummer><Datum_Erstellung>2019-05-10</Datum_Erstellung></Vorlaufsatz></A101>";
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                var meldeDaten = new EveMeldeDaten
                {
                    Mandant = session.Query<Mandant>().Single(), VerfahrensKuerzel = EveMeldeDatenVerfahrensKuerzel.A1,
                    DateiNummer = "4711", Daten = Encoding.UTF8.GetBytes(a1), ErstellDatum = new DateTime(2019, 5, 10),
                };
                using (var transaction = session.BeginTransaction())
                {
                    session.Save(meldeDaten);
                    transaction.Commit();
                }

                var report = new Report();
                ReportA1.OnLoadReportData(session, report, meldeDaten, true);
                Assert.Contains("Antrag auf eine A1-Bescheinigung (VORLÄUFIG)", report.PreparedPages);
                Assert.Contains("Empfaengernummer: 66667777", report.PreparedPages);
                Assert.Contains("DateiNummer: 4711", report.PreparedPages);
                Assert.Contains($"Betriebsnummer: {absender.Betriebsnummer}", report.PreparedPages);
            }
        }
    }
}
