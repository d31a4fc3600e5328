/*
 * Background task that, for every Mandant in the database, fetches pending responses for a fixed
 * list of transfer method and message type pairs and then, if allowed, sends open
 * acknowledgements. Execute walks the Mandanten, builds one FetchInfo per entry of _fetchInfos and
 * runs its ExecuteAsync synchronously. The base FetchInfo delegates to
 * EveMain.Instance.EveSvReceiveKomServerResponses and only logs counts. GkvKomServerFetchInfo
 * builds its own Autofac container, queries the GKV server itself, imports Stammdaten packages in
 * one transaction and acknowledges the returned packages. Most failures inside a fetch are logged,
 * but one that is rethrown stops the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Quanedex.Common;
using Quanedex.Entities;
using Quanedex.Global.TaskScheduler;
using Quanedex.Oluemp.KomServer;
using Quanedex.Oluemp.KomServer.Extra14;
using Quanedex.Oluemp.KomServer.Extra14.Gkv;
using ExtraStandard;
using NHibernate.Linq;
using NLog;

namespace Eve.BackgroundTasks
{
    public class FetchAllResponses : BackgroundTask
    {
        /// <summary>
        /// One fetch job: a Mandant plus the transfer method and message type to ask for. The base
        /// implementation hands the work to EveMain, and the subclass overrides ExecuteAsync with
        /// its own protocol.
        /// </summary>
        private class FetchInfo
        {
            public FetchInfo(Mandant mandant, EveUebertragungsVerfahren transferMethod, EveMeldeDatenVerfahrensKuerzel messageType)
            {
                Mandant = mandant;
                TransferMethod = transferMethod;
                MessageType = messageType;
            }

            public EveUebertragungsVerfahren TransferMethod { get; }

            public EveMeldeDatenVerfahrensKuerzel MessageType { get; }

            /// <summary>
            /// Protected so the GKV subclass can register it in its container; Execute reads only
            /// the other two values.
            /// </summary>
            protected Mandant Mandant { get; }

            /// <summary>
            /// Runs synchronously and returns an already completed task. The received results are
            /// only counted and logged, not returned. Every receive call sits in a try, so a
            /// failure of that call is logged here and does not reach Execute.
            /// </summary>
            public virtual Task ExecuteAsync(Logger logger, CancellationToken ct)
            {
                var receiveItems = new List<Uebertragung.ExtraQueryProcessingResult>();
                // In SysEvptMode responses are fetched once per Annahmestelle selected below,
                // passing its Betriebsnummer; otherwise a single call passes a null
                // Betriebsnummer.
                if (DConfiguration.SysEvptMode)
                {
                    using (var session = EveMain.SessionFactory.OpenSession())
                    {
                        // Selects the Annahmestellen whose EmailVersand contains a fixed address
                        // string; the query runs when the foreach enumerates it, while the session
                        // is still open.
                        var annahmestellen = from x in session.Query<Annahmestelle>()
                                             where x.EmailVersand.Contains(@"evpt@itsg.de")
                                             select x;

                        foreach (var annahmestelle in annahmestellen)
                        {
                            // Each Annahmestelle has its own try, so one failure is logged and the
                            // loop goes on with the next one.
                            try
                            {
                                receiveItems.AddRange(EveMain.Instance
                                    .EveSvReceiveKomServerResponses(Mandant, TransferMethod, MessageType,
                                        annahmestelle.Betriebsnummer));
                            }
                            catch (EveException ex)
                            {
                                // When the exception's Data holds the key E008, a fixed overload
                                // text is logged instead of the exception message.
                                logger.Info(ex.Data.Contains("E008")
                                    ? @"GKV-Kommunikationsserver überlastet - aktuelle Anfragen können nicht verarbeitet werden"
                                    : ex.Message);
                            }
                            catch (System.Exception ex)
                            {
                                // Wenn eine Antwort für einen Annahmestellen-Eintrag nicht abgeholt werden kann, ist wahrscheinlich
                                // die betriebsnummer nicht bei der GKV freigeschaltet.
                                logger.Info(ex.Message);
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        receiveItems.AddRange(EveMain.Instance
                                              .EveSvReceiveKomServerResponses(Mandant, TransferMethod, MessageType, null));
                    }
                    catch (EveException ex)
                    {
                        logger.Info(ex.Data.Contains("E008")
                                        ? @"GKV-Kommunikationsserver überlastet - aktuelle Anfragen können nicht verarbeitet werden"
                                        : ex.Message);
                    }
                    catch (System.Exception ex)
                    {
                        // Wenn eine Antwort für einen Annahmestellen-Eintrag nicht abgeholt werden kann, ist wahrscheinlich
                        // die betriebsnummer nicht bei der GKV freigeschaltet.
                        logger.Info(ex.Message);
                    }
                }

                // When nothing was received, nothing is logged at all.
                if (receiveItems.Count == 0)
                {
                    return Task.FromResult(0);
                }
                logger.Info($@"Es wurden {receiveItems.Count} Rückmeldungen empfangen");

                if (logger.IsDebugEnabled)
                {
                    foreach (var receiveItem in receiveItems)
                    {
                        // Transfers may be null, in which case it counts as zero records.
                        var transfers = receiveItem.Transfers?.Count ?? 0;
                        logger.Debug(@"Es wurden für die Rückmeldung ({0}) {1} Datensätze gefunden", receiveItem.ResponseId, transfers);
                    }
                }

                return Task.FromResult(0);
            }
        }

        /// <summary>
        /// Fetch job for the GKV server's Stammdaten procedures with the transfer method fixed to
        /// ExtraGkv: it queries the server directly, imports the error-free packages and then
        /// acknowledges the response's packages.
        /// </summary>
        private class GkvKomServerFetchInfo : FetchInfo
        {
            public GkvKomServerFetchInfo(Mandant mandant, EveMeldeDatenVerfahrensKuerzel messageType) : base(mandant, EveUebertragungsVerfahren.ExtraGkv, messageType)
            {
            }

            /// <summary>
            /// Each call builds and disposes its own Autofac container, so the session, server
            /// client and certificate provider resolved here live only for this one fetch.
            /// </summary>
            public override async Task ExecuteAsync(Logger logger, CancellationToken ct)
            {
                var builder = new ContainerBuilder();
                builder.RegisterDatabase();
                // Registers this job's Mandant as a single instance, so services resolved from
                // this container that take a Mandant receive this one.
                builder.Register(ctx => Mandant).AsSelf().SingleInstance();
                builder.RegisterOluemp();

                using (var container = builder.Build())
                {
                    var rootScope = container.Resolve<ILifetimeScope>();
                    using (var scope = rootScope.BeginLifetimeScope())
                    {
                        var komServer = scope.Resolve<GkvKomServer>();
                        var session = scope.Resolve<NHibernate.ISession>();
                        var itsgClient = scope.Resolve<Quanedex.Oluemp.KomServer.IOstcCertificates>();

                        // Single throws unless exactly one AbsenderOnlineversand is linked to the
                        // Mandant, and that exception is not caught in this method.
                        var absender = session.Query<AbsenderOnlineversand>().Single(x => x.Mandanten.Contains(Mandant));

                        var queryItem = new GkvQueryItem(MessageType, null);
                        var queryResponse = await komServer.QueryAsync(absender, queryItem, itsgClient, DConfiguration.SysSendExtraTestMessage, ct);
                        // If any flag on the whole response is an error, every flag is logged,
                        // including those that are not errors, and no package is imported; any
                        // packages are still acknowledged below.
                        if (queryResponse.Flags.Any(x => x.Weight == ExtraFlagWeight.Error))
                        {
                            foreach (var flag in queryResponse.Flags)
                            {
                                logger.Warn(@"Bei der Abfrage für das Verfahren {0} trat der folgende Fehler auf: {1}", MessageType, flag.AsErrorMessage());
                            }
                        }
                        else if (queryResponse.Packages != null && queryResponse.Packages.Count > 0)
                        {
                            logger.Info(@"Es wurden {0} Rückmeldungen empfangen", queryResponse.Packages.Count);
                            var processedPackages = new List<IExtraPackage>();
                            foreach (var package in queryResponse.Packages)
                            {
                                // Packages carrying an error flag are only logged and left out of
                                // the import. Example: three packages with one flagged leaves two
                                // in processedPackages.
                                if (package.Flags.Any(x => x.Weight == ExtraFlagWeight.Error))
                                {
                                    foreach (var flag in package.Flags)
                                    {
                                        logger.Warn(@"Bei der Abfrage für das Verfahren {0} (Empfänger {1}) trat der folgende Fehler auf: {2}", MessageType, package.ReceiverId, flag.AsErrorMessage());
                                    }
                                }
                                else
                                {
                                    processedPackages.Add(package);
                                    // In test mode each kept package is also parsed and written to
                                    // the message log, separately from the import.
                                    if (DApplicationModeInfo.IsTest)
                                    {
                                        var msg = Eve.MeldeDaten.Message.Read(package.ResponseData);
                                        Eve.Util.MeldungLogger.Log(package, msg);
                                    }
                                }
                            }

                            // Only the two Stammdaten message types are handled; _fetchInfos
                            // creates this class with just those two, and any other type throws
                            // before the acknowledgement is sent.
                            switch (MessageType)
                            {
                                case EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvsStammdaten:
                                    ProcessUVS(scope, processedPackages);
                                    break;
                                case EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvuStammdaten:
                                    ProcessUVU(scope, processedPackages);
                                    break;

                                default:
                                    throw new NotSupportedException($@"Das Verfahren {MessageType} wird in diesem Kontext nicht unterstützt.");
                            }
                        }

                        // unabhängig vom Ergebnis der erfolgreichen oder fehlerhaften Verarbeitung immer die Quittung senden bzw. autoquit.
                        await SendAcknowledgeAsync(komServer, absender, queryResponse.Packages, ct);
                    }
                }
            }

            /// <summary>
            /// Imports every package that has response data through UvStammdatenAnfrageImport
            /// inside one shared transaction; packages whose ResponseData is null are skipped. If
            /// an import throws, Commit is not reached and the transaction is disposed uncommitted,
            /// so none of this call's imports are committed.
            /// </summary>
            private static void ProcessUVS(IComponentContext scope, IReadOnlyCollection<IExtraPackage> packages)
            {
                if (packages == null)
                {
                    return;
                }
                var session = scope.Resolve<NHibernate.ISession>();

                using (var trans = session.BeginTransaction())
                {
                    var qResponses = from x in packages where x.ResponseData != null select x;

                    foreach (var package in qResponses)
                    {
                        var msg = Eve.MeldeDaten.Message.Read(package.ResponseData);
                        var processor = new MeldeDaten.UvStammdatenAnfrageImport(session, msg, package);
                        processor.ExecuteImport();
                    }

                    trans.Commit();
                }
            }

            /// <summary>
            /// Works like ProcessUVS but imports through UvStammdatenImport, and also returns early
            /// on an empty collection.
            /// </summary>
            private static void ProcessUVU(IComponentContext scope, IReadOnlyCollection<IExtraPackage> packages)
            {
                if (packages == null || packages.Count == 0)
                {
                    return;
                }
                try
                {
                    var session = scope.Resolve<NHibernate.ISession>();

                    using (var trans = session.BeginTransaction())
                    {
                        var qResponses = from x in packages where x.ResponseData != null select x;

                        foreach (var package in qResponses)
                        {
                            var msg = Eve.MeldeDaten.Message.Read(package.ResponseData);
                            var processor = new MeldeDaten.UvStammdatenImport(session, msg, package);
                            processor.ExecuteImport();
                        }

                        trans.Commit();
                    }
                }
                catch (System.Exception)
                {
                    throw;
                }
            }

            /// <summary>
            /// Acknowledges the response IDs of all packages of the response, including those
            /// skipped for error flags. With a null or empty collection nothing is sent and a
            /// completed task is returned.
            /// </summary>
            private static Task SendAcknowledgeAsync(GkvKomServer komServer, AbsenderOnlineversand absender, IReadOnlyCollection<IExtraPackage> packages, CancellationToken ct)
            {
                if (packages == null || packages.Count == 0)
                {
                    return Task.FromResult(0);
                }

                var responseIds = packages.Select(x => x.ResponseId).ToList();
                return komServer.AcknowledgeAsync(absender, responseIds, ct);
            }
        }
        /// <summary>
        /// Holds factories rather than instances, so each Mandant gets fresh FetchInfo objects; the
        /// list order is the order in which Execute fetches. One message type can appear with
        /// several transfer methods, for example DRvNachKbs with both ExtraRvBea and HttpRvBea.
        /// </summary>
        private static readonly List<Func<Mandant, FetchInfo>> _fetchInfos = new List<Func<Mandant, FetchInfo>>
        {
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.SvNachSt),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.SvNachDsrv),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.SvNachKbs),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.SvNachDueev),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.DSrvRvAntwort),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.KsvKvBeaAntwort),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.BeaAntwort),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.Elster, EveMeldeDatenVerfahrensKuerzel.SvNachSt),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.Elster, EveMeldeDatenVerfahrensKuerzel.BeaAntwort),
            (mandant) => new GkvKomServerFetchInfo(mandant, EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvsStammdaten),
            (mandant) => new GkvKomServerFetchInfo(mandant, EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvuStammdaten),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraGkv, EveMeldeDatenVerfahrensKuerzel.UvBenachrichtigung),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraRvBea, EveMeldeDatenVerfahrensKuerzel.DRvNachKbs),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.HttpRvBea, EveMeldeDatenVerfahrensKuerzel.DRvNachKbs),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.ExtraRvBea, EveMeldeDatenVerfahrensKuerzel.DRvNachDsrv),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.HttpRvBea, EveMeldeDatenVerfahrensKuerzel.DRvNachDsrv),
            (mandant) => new FetchInfo(mandant, EveUebertragungsVerfahren.HttpRvBea, EveMeldeDatenVerfahrensKuerzel.KsvKvNachKbs)
        };
        public static readonly string[] DependsOn = { @"EVE.INIT" };
        public static readonly string Id = @"EVE.COMMUNICATION.RECEIVE.FETCHALL";

        public FetchAllResponses()
            : base(@"Alle SV-Rückmeldungen abfragen")
        {
        }

        /// <summary>
        /// Does nothing unless background communication is allowed. The Mandanten are loaded into a
        /// list and then handled one after another, and each fetch waits for the previous one to
        /// finish.
        /// </summary>
        public override void Execute()
        {
            if (!DApplicationModeInfo.IsBackgroundCommunicationAllowed)
            {
                return;
            }

            using (var session = EveMain.SessionFactory.OpenSession())
            {
                var mandanten = session.Query<Mandant>().ToList();
                foreach (var mandant in mandanten)
                {
                    // An Absender that is not configured ends Execute entirely, skipping this and
                    // all remaining Mandanten, while a missing certificate below only skips the
                    // current Mandant.
                    if (!EveMain.Instance.IsEveConfiguredFor(mandant.Absender))
                    {
                        // Wenn EVE nicht richtig eingestellt ist, dann keine Background-Kommunikation zulassen.
                        return;
                    }
                    if (!EveMain.Instance.HasItsgCertificateFor(mandant))
                    {
                        // Ohne ins Gesamt-Privateschlüsselzertifikat kann er Background-Prozess nicht laufen.
                        continue;
                    }

                    foreach (var fetchInfoFactory in _fetchInfos)
                    {
                        // Cancellation is checked before each fetch, but the fetch itself receives
                        // CancellationToken.None and is not interrupted once it has started.
                        Token.ThrowIfCancellationRequested();
                        var fetchInfo = fetchInfoFactory(mandant);

                        Log.Info(@"Abholung der {0}-Meldungen für das Verfahren {1} für den Mandanten {2}", fetchInfo.MessageType, fetchInfo.TransferMethod, mandant.Name);
                        try
                        {
                            // Task.Run followed by Wait blocks this thread until the fetch
                            // completes, so fetches never overlap.
                            Task.Run(async () => await fetchInfo.ExecuteAsync(Log, CancellationToken.None)).Wait();
                        }
                        catch (Uebertragung.ExtraProtocolException ex)
                        {
                            // Tolerated only for SvSofortmeldungRueckmeldung, and only when every
                            // flag has code E104; it is then logged as a warning and the next
                            // fetch runs. All is true for an empty flag list, so an exception of
                            // that type with no flags is tolerated too. Any other case is rethrown
                            // and ends Execute.
                            if (fetchInfo.MessageType == EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung && ex.Flags.All(f => f.Code == @"E104"))
                            {
                                Log.Warn(@"Abholung von IXVALIO-Rückmeldungen wird von der GKV noch nicht unterstützt.", ex);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // Runs after all fetches for the Mandant, and only when this mode flag is set;
                    // the Mandant's open acknowledgements are then sent by its Id.
                    if (DApplicationModeInfo.IsAcknowledgeWhileDebuggingAllowed)
                    {
                        Token.ThrowIfCancellationRequested();
                        Log.Info($@"Versand der noch offenen Empfangsbestätigungen für den Mandanten {mandant.Name}");
                        EveMain.Instance.EveSvSendQuittungen(mandant.Id);
                    }
                }
            }
        }
    }
}
