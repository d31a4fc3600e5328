using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.Entities;
using Quanedex.Common.FbUtils;
using Quanedex.Entities;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class DataModelTests
    {
        [Fact]
        public void An_empty_database_gets_the_whole_schema_and_a_second_run_changes_nothing()
        {
            FbUtil.CreateDatabase();
            var steps = new List<int>();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.UpdateScriptProcessed += (s, e) => steps.Add(e.Version);
                updater.Execute();
            }

            Assert.NotEmpty(steps);
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                Assert.Empty(updater.GetScripts());
            }

            using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
            using (var command = session.Connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$SYSTEM_FLAG = 0";
                Assert.True(System.Convert.ToInt32(command.ExecuteScalar()) > 40);
                command.CommandText = "INSERT INTO \"Mandant\" (\"Id\", \"Name\") VALUES (5000000, 'Import')";
                command.ExecuteNonQuery();
            }

            using (var updater = DatabaseHelper.CreateIdUpdater())
            {
                Assert.True(updater.IsUpdateRequired);
                updater.Update(null);
                Assert.False(updater.IsUpdateRequired);
            }
        }
    
        [Fact]
        public void A_payroll_message_is_stored_and_read_back_with_its_relations()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                var absender = new AbsenderOnlineversand { Betriebsnummer = "98765432", Name1 = "Lohnbüro" };
                var mandant = new Mandant { Name = "Bäckerei", Absender = absender };
                absender.Mandanten.Add(mandant);
                var annahmestelle = new Annahmestelle { Betriebsnummer = "15451439", Name1 = "DAV", Email = "dav@example.test" };
                var meldeDaten = new EveMeldeDaten
                {
                    Mandant = mandant,
                    VerfahrensKuerzel = EveMeldeDatenVerfahrensKuerzel.DUA,
                    DateiNummer = "000042",
                    AbsenderBN = "98765432",
                    EmpfaengerBN = "15451439",
                    ErstellDatum = DateTime.Today,
                };
                var sendung = new EveDatenSendung { MeldeDaten = meldeDaten, VersandStatus = EveVersandStatus.Gesendet, Annahmestelle = annahmestelle };
                meldeDaten.DatenSendung = sendung;
                sendung.Uebertragungen.Add(new EveUebertragung { DatenSendung = sendung, Timestamp = DateTime.Now, Erfolg = true });
                sendung.DatenFehler.Add(new EveDatenFehler { DatenSendung = sendung, FehlerCode = "DSME020", FehlerText = "Versicherungsnummer fehlt" });
                sendung.ProtocolEntry = sendung.CreateProtocolEntry("Eve", "Versand", annahmestelle, null);
                var quittung = new EveServerAcknowledgement { Timestamp = DateTime.Now, Success = true };
                quittung.Feedbacks.Add(new EveServerFeedback { Mandant = mandant, TrackingId = "T1" });
                quittung.Feedbacks.Add(new EveServerFeedback { Mandant = mandant, TrackingId = "T2" });
                foreach (var feedback in quittung.Feedbacks)
                {
                    feedback.Acknowledgements.Add(quittung);
                }

                session.Save(absender);
                session.Save(annahmestelle);
                session.Save(quittung);
                session.Save(sendung.ProtocolEntry);
                session.Save(meldeDaten);
                session.Save(sendung);
                transaction.Commit();
            }

            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                var meldung = session.Query<EveMeldeDaten>()
                    .Fetch(x => x.DatenSendung)
                    .ThenFetch(x => x.Annahmestelle)
                    .Single();
                Assert.Equal("Bäckerei", meldung.Mandant.Name);
                Assert.Equal("98765432", meldung.Mandant.Absender.Betriebsnummer);
                Assert.Equal("DAV", meldung.DatenSendung.Annahmestelle.Name1);
                Assert.True(Assert.Single(meldung.DatenSendung.Uebertragungen).Erfolg);
                Assert.Equal("DSME020", Assert.Single(meldung.DatenSendung.DatenFehler).FehlerCode);
                Assert.Equal("98765432", meldung.DatenSendung.ProtocolEntry.StandardCompanyNumber);
                Assert.Equal("15451439", meldung.DatenSendung.ProtocolEntry.DestinationId);

                var mandant = meldung.Mandant;
                var gesendet = session.Query<EveDatenSendung>().FirstOrDefault(x =>
                    x.MeldeDaten.Mandant == mandant
                    && x.VersandStatus == EveVersandStatus.Gesendet
                    && x.MeldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.DUA
                    && SqlMethods.Like(x.MeldeDaten.DateiNummer, "%042"));
                Assert.Same(meldung.DatenSendung, gesendet);

                var feedbacks = session.Query<EveServerFeedback>().OrderBy(x => x.TrackingId).ToList();
                Assert.Equal(new[] { "T1", "T2" }, feedbacks.Select(x => x.TrackingId));
                Assert.Same(Assert.Single(feedbacks[0].Acknowledgements), Assert.Single(feedbacks[1].Acknowledgements));
            }
        }
    
        [Fact]
        public void The_settings_store_keeps_its_values_as_settings_entities()
        {
            DConfiguration.SysProxyServer = "proxy.intern";
            using (var session = DConfigurationDb.SessionFactory.OpenSession())
            {
                var entry = session.Query<Settings>().Single(x => x.Key == "SysProxyServer");
                Assert.Equal("config/SysProxyServer", entry.FullPath);
                Assert.Equal("proxy.intern", entry.Value);
            }
        }
    }
}
