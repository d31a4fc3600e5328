/*
 * Coordinates storing, sending, receiving and importing payroll and social-insurance report data
 * for the Eve library. A static constructor sets up a dedicated log4net repository and a BeanIO
 * stream factory that all instances share. Instances come either one per thread through Instance
 * or as one shared object through StaticInstance. Both kinds share the static session factory,
 * credentials and cached smart card, but each has its own abort flag and operation id. Public
 * operations open short-lived DbAction scopes, delegate the actual transfer or import work to
 * factory-built handlers, and most of them clear the abort flag in a finally block. Several
 * helpers narrow down candidate persons for a record, choose an ELSTER certificate source and
 * locate PKCS#11 driver libraries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.Storage.Statistics;
using Quanedex.Elster.Eric;
using Quanedex.Entities;
using Quanedex.Entities.Settings;
using Quanedex.LicenseInformation;
using Eve.Crypt;
using Eve.Exception;
using Eve.Exception.Elena;
using Eve.MeldeDaten;
using Eve.MeldeDaten.Import;
using Eve.Uebertragung;
using ExtraStandard;
using ExtraStandard.Extra14;
using log4net;
using log4net.Config;
using NHibernate;
using NHibernate.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Portable.Licensing;
using SocialInsurance.Germany.Messages.Mappings;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace Eve
{
    /// <summary>
    /// Facade over the transfer, import and certificate subsystems; obtained through Instance or
    /// StaticInstance because the constructor is private.
    /// </summary>
    public class EveMain
    {
        public const string ElsterNamespace = "http://www.elster.de/elsterxml/schema/v11";
        public const string ElsterHerstellerId = "20604";
        public const string ElsterTestmerkerEchtdaten = "000000000";
        /// <summary>
        /// Declared static readonly instead of const, so other assemblies read this value at run
        /// time rather than compiling in a copy of it.
        /// </summary>
        public static readonly string ElsterDatenlieferant = "QuanedexGmbH, support@vendor.example";
        /// <summary>
        /// Loaded once in the static constructor with the message mappings and exposed through
        /// StreamFactory; every instance and thread uses the same factory object.
        /// </summary>
        private static readonly BeanIO.StreamFactory _factory;
        private static readonly ILog _log;
        /// <summary>
        /// Each thread gets its own EveMain on first access to Instance, so the abort flag and
        /// operation id of one thread are not seen by another thread.
        /// </summary>
        private static readonly ThreadLocal<EveMain> _threadLocalInstance = new ThreadLocal<EveMain>(() => new EveMain());
        /// <summary>
        /// Static cache of the opened smart-card store, shared by every instance and thread;
        /// CreateElsterTransferCertificate replaces it only when the resolved driver path changes.
        /// </summary>
        private static EricZertifikatsspeicher _smartCard;

        /// <summary>
        /// Built on first access to StaticInstance; passing false selects
        /// LazyThreadSafetyMode.None, so that first access must not race with another thread.
        /// </summary>
        private static readonly Lazy<EveMain> _staticInstance = new Lazy<EveMain>(() => new EveMain(), false);
        /// <summary>
        /// Name of the separate log4net repository that the static constructor creates and that
        /// _log writes to.
        /// </summary>
        public static readonly string LogRepositoryName = "QUANEDEX.Eve.Library";

        /// <summary>
        /// Static backing field, so setting Credentials on any instance changes the value that
        /// every instance reads.
        /// </summary>
        private static ICredentials _credentials;
        /// <summary>
        /// Raised by Abort and cleared by ResetAbort; most public operations clear it in their
        /// finally block, so a request to abort affects only the operation that is running.
        /// </summary>
        private bool _abort;
        /// <summary>
        /// Stays Guid.Empty until CreateNewOperationId or SetOperationId assigns a value;
        /// LoadMeldeDaten stamps new data transmissions with it.
        /// </summary>
        private Guid _operationId;

        /// <summary>
        /// Runs once before the first use of EveMain: it creates and configures the library's own
        /// log4net repository from the XML configuration, obtains the logger, and then fills the
        /// BeanIO factory from the message mapping definitions.
        /// </summary>
        static EveMain()
        {
            // A dedicated repository keeps the library's log configuration apart from the host
            // application's default repository.
            XmlConfigurator.Configure(LogManager.CreateRepository(LogRepositoryName));
            _log = LogManager.GetLogger(LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

            _factory = BeanIO.StreamFactory.NewInstance();
            // The mapping stream is disposed as soon as Load has read it; the factory keeps the
            // parsed mappings.
            using (var input = Meldungen.LoadMeldungen())
                _factory.Load(input);
        }

        /// <summary>
        /// Runs once per thread-local instance and once for the lazy static instance. The static
        /// SessionFactory is set only by the first construction and then reused, and the factory is
        /// always published in the log4net global context.
        /// </summary>
        private EveMain()
        {
            if (SessionFactory == null)
            {
                SessionFactory = DatabaseHelper.SessionFactory;
            }

            // Only the Access and network SQL Server database types also trigger the certificate
            // refresh at construction; any other database type only publishes the factory.
            switch (DConfiguration.SysDbType)
            {
                case DDatabaseType.Access:
                case DDatabaseType.SqlServerNetwork:
                    // Anything that reads the log4net global context can reach the session factory
                    // under this key.
                    GlobalContext.Properties["--quanedex-eve-hibernate-session-factory"] =
                        SessionFactory;
                    _log.Debug("DB and connection initialized");
                    try
                    {
                        // Passes IsReceivingOfficeCertificateTooOldFor as the filter, so only
                        // senders whose receiving-office certificate is too old are considered,
                        // and a download happens only when SysRenewEndpointCertsAutomatic is set.
                        LoadAnnahmeAgvs(IsReceivingOfficeCertificateTooOldFor);
                    }
                    catch (System.Exception ex)
                    {
                        // Failures of the refresh are logged as warnings, so constructing an
                        // instance does not fail because of a download or database error in this
                        // step.
                        _log.Warn(ex.Message, ex);
                    }
                    break;
                default:
                    GlobalContext.Properties["--quanedex-eve-hibernate-session-factory"] = SessionFactory;
                    break;
            }
        }

        /// <summary>
        /// Assigned from DatabaseHelper.SessionFactory the first time an instance is constructed;
        /// stays null until then.
        /// </summary>
        public static ISessionFactory SessionFactory { get; private set; }

        /// <summary>
        /// A different object from the one returned by Instance, so an Abort or operation id set on
        /// one is not visible through the other.
        /// </summary>
        public static EveMain StaticInstance => _staticInstance.Value;

        // <summary>
        // Gibt an ob eine EveMain-Instanz vorhanden ist.
        public static bool HasInstance => _threadLocalInstance.IsValueCreated;

        /// <summary>
        /// Creates this thread's instance on first access, which runs the private constructor and
        /// possibly the certificate refresh.
        /// </summary>
        public static EveMain Instance => _threadLocalInstance.Value;

        public static BeanIO.StreamFactory StreamFactory => _factory;

        /// <summary>
        /// Read by CreateElsterTransferCertificate when the smart card is opened in Plus mode.
        /// </summary>
        public ICredentials Credentials
        {
            get => _credentials;
            set => _credentials = value;
        }

        /// <summary>
        /// Lets transfer code inside the library check whether Abort was called during the current
        /// operation.
        /// </summary>
        internal bool IsAborted => _abort;

        /// <summary>
        /// Sucht passende Eve-Personen anhand eindeutiger Zuordnungsmerkmale.
        /// Liefert mehrere Personen zurück, wenn das Zuordnungsmerkmal nicht ausreicht, um die Person eindeutig zu identifizieren.
        /// In diesem Fall muss eine bessere Heuristik und ein eigener Datenabgleich erfolgen.
        /// </summary>
        /// <param name="session">Datensitzung.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="companyNumber">Betriebsnummer.</param>
        /// <param name="record">Datensatz.</param>
        /// <returns>Liefert alle gefundenen Personen.</returns>
        public static IReadOnlyList<Person> FindPersons(ISession session, Mandant mandant, string companyNumber, DSRA01 record)
        {
            // Passes the record's VSNR, AZAG and DBNA fields as social-insurance number, personnel
            // number and name block to the overload that restricts by client and company number.
            return FindPersons(session, mandant, companyNumber, record.VSNR, record.AZAG, record.DBNA);
        }

        /// <summary>
        /// Sucht passende Eve-Personen anhand eindeutiger Zuordnungsmerkmale.
        /// Liefert mehrere Personen zurück, wenn das Zuordnungsmerkmal nicht ausreicht, um die Person eindeutig zu identifizieren.
        /// In diesem Fall muss eine bessere Heuristik und ein eigener Datenabgleich erfolgen.
        /// </summary>
        /// <param name="session">Datensitzung.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="companyNumber">Betriebsnummer.</param>
        /// <param name="record">Datensatz.</param>
        /// <returns>Liefert alle gefundenen Personen.</returns>
        public static IReadOnlyList<Person> FindPersons(ISession session, Mandant mandant, string companyNumber, DSRA02 record)
        {
            // Same mapping as the DSRA01 overload, applied to the DSRA02 record fields.
            return FindPersons(session, mandant, companyNumber, record.VSNR, record.AZAG, record.DBNA);
        }

        /// <summary>
        /// Lädt die Person zum Datensatz.
        /// </summary>
        /// <param name="session">Sitzung.</param>
        /// <param name="record">Datensatz.</param>
        /// <returns>Liefert die Person oder <c>null</c>.</returns>
        public static Person LoadPerson(ISession session, DSRA02 record)
        {
            // DSID holds the id of an EntgeltErstattung; when it is empty there is nothing to look
            // up.
            if (string.IsNullOrEmpty(record.DSID))
            {
                return null;
            }

            // XmlConvert.ToInt32 throws FormatException or OverflowException if DSID is not a
            // valid Int32 string.
            var id = XmlConvert.ToInt32(record.DSID);
            // Get returns null for an unknown id, and the null-conditional then yields null
            // instead of a person.
            return session.Get<EntgeltErstattung>(id)?.Person;
        }

        /// <summary>
        /// Sucht passende Eve-Personen anhand eindeutiger Zuordnungsmerkmale.
        /// Liefert mehrere Personen zurück, wenn das Zuordnungsmerkmal nicht ausreicht, um die Person eindeutig zu identifizieren.
        /// In diesem Fall muss eine bessere Heuristik und ein eigener Datenabgleich erfolgen.
        /// </summary>
        /// <param name="session">Datensitzung.</param>
        /// <param name="mandant">Mandant.</param>
        /// <param name="companyNumber">Betriebsnummer.</param>
        /// <param name="rvn">Sozialversicherungsnummer.</param>
        /// <param name="personalNumber">Personalnummer.</param>
        /// <param name="nameBlock">Namensblock.</param>
        /// <returns>Liefert alle gefundenen Personen.</returns>
        public static IReadOnlyList<Person> FindPersons(ISession session, Mandant mandant, string companyNumber, string rvn, string personalNumber, DBNA nameBlock)
        {
            // Always restricts to persons of the client's companies; the company-number filter is
            // added only when companyNumber is non-empty, otherwise every company of the client is
            // searched.
            return FindPersons(session, query =>
            {
                query = query.Where(x => x.Firma.Mandant.Id == mandant.Id);
                if (!string.IsNullOrEmpty(companyNumber))
                {
                    query = query.Where(x => x.Firma.Betriebsnummer == companyNumber);
                }
                return query;
            }, rvn, personalNumber, nameBlock);
        }

        /// <summary>
        /// Sucht passende Eve-Personen anhand eindeutiger Zuordnungsmerkmale.
        /// Liefert mehrere Personen zurück, wenn das Zuordnungsmerkmal nicht ausreicht, um die Person eindeutig zu identifizieren.
        /// In diesem Fall muss eine bessere Heuristik und ein eigener Datenabgleich erfolgen.
        /// </summary>
        /// <param name="session">Datensitzung.</param>
        /// <param name="companyId">ID der Firma.</param>
        /// <param name="rvn">Sozialversicherungsnummer.</param>
        /// <param name="personalNumber">Personalnummer.</param>
        /// <param name="nameBlock">Namensblock.</param>
        /// <returns>Liefert alle gefundenen Personen.</returns>
        public static IReadOnlyList<Person> FindPersons(ISession session, int companyId, string rvn, string personalNumber, DBNA nameBlock)
        {
            // Restricts the candidates to the single company with this id before the shared
            // narrowing steps run.
            return FindPersons(session, query => query.Where(x => x.Firma.Id == companyId), rvn, personalNumber, nameBlock);
        }

        /// <summary>
        /// Sucht passende Eve-Personen anhand eindeutiger Zuordnungsmerkmale.
        /// Liefert mehrere Personen zurück, wenn das Zuordnungsmerkmal nicht ausreicht, um die Person eindeutig zu identifizieren.
        /// In diesem Fall muss eine bessere Heuristik und ein eigener Datenabgleich erfolgen.
        /// </summary>
        /// <param name="session">Datensitzung.</param>
        /// <param name="rvn">Sozialversicherungsnummer.</param>
        /// <param name="personalNumber">Personalnummer.</param>
        /// <param name="nameBlock">Namensblock.</param>
        /// <returns>Liefert alle gefundenen Personen.</returns>
        internal static IReadOnlyList<Person> FindPersons(ISession session, Func<IQueryable<Person>, IQueryable<Person>> preConditionFunc, string rvn, string personalNumber, DBNA nameBlock)
        {
            // Narrows candidates step by step and stops as soon as at most one person is left:
            // optional pre-filter, social-insurance number, personnel number, surname, then first
            // name.
            var query = session.Query<Person>();

            // Without a pre-filter the search starts from every Person in the database.
            if (preConditionFunc != null)
            {
                query = preConditionFunc(query);
            }

            // The number filter is applied only if at least one candidate carries it, so an
            // unknown number does not empty the result; the Any check costs one extra database
            // query.
            if (!string.IsNullOrEmpty(rvn))
            {
                if (query.Any(x => x.RVN == rvn))
                {
                    query = query.Where(x => x.RVN == rvn);
                }
            }

            // The query is materialised here; all further steps filter in memory.
            var persons = query.ToList();
            // Zero or one candidate is already a final answer and is returned without looking at
            // the other criteria.
            if (persons.Count <= 1)
            {
                return persons;
            }

            // Example: three candidates, two with personnel number 17; p1 has two entries, so
            // persons becomes those two and the name block decides. With no personnel-number match
            // the list stays unchanged when a name block exists, but an empty list is returned
            // when there is none.
            if (!string.IsNullOrEmpty(personalNumber))
            {
                // Wenn Personalnummer passt: "Personalnummer" ist eindeutig
                var p1 = persons.Where(x => x.Personalnummer == personalNumber).ToList();
                if (p1.Count == 0 && nameBlock == null)
                {
                    return new List<Person>();
                }

                if (p1.Count == 1)
                {
                    return p1;
                }

                if (p1.Count > 1)
                {
                    persons = p1;
                }
            }

            if (nameBlock != null)
            {
                // Compares the surname case-insensitively under the current culture; if no
                // candidate matches, the empty list is returned.
                if (!string.IsNullOrWhiteSpace(nameBlock.FMNA))
                {
                    persons = persons.Where(x => string.Equals(x.Nachname, nameBlock.FMNA, StringComparison.CurrentCultureIgnoreCase)).ToList();
                    if (persons.Count <= 1)
                    {
                        return persons;
                    }
                }

                // The first name is compared the same way, on whatever candidates the surname step
                // left.
                if (!string.IsNullOrWhiteSpace(nameBlock.VONA))
                {
                    persons = persons.Where(x => string.Equals(x.Vorname, nameBlock.VONA, StringComparison.CurrentCultureIgnoreCase)).ToList();
                    if (persons.Count <= 1)
                    {
                        return persons;
                    }
                }
            }

            // Two or more candidates can remain here, and the caller has to disambiguate them.
            return persons;
        }

        /// <summary>
        /// Prüft ob Eve entsprechend CRS konfiguriert ist.
        /// </summary>
        /// <param name="absender">Absender.</param>
        /// <returns>Liefert <c>true</c> wenn Eve entsprechend CRS konfiguriert ist.</returns>
        public bool IsEveConfiguredFor(AbsenderOnlineversand absender)
        {
            using (var dbAction = new Eve.DB.DbAction(false))
            {
                var info = new EveInfo(dbAction.Session, absender);
                return info.IsConfigurationComplete;
            }
        }

        /// <summary>
        /// Prüft, ob das aktuell konfigurierte Annahmestellenzertifikat des Absenders zu alt ist.
        /// </summary>
        /// <param name="absender">Absender.</param>
        /// <returns>Liefert <c>true</c> wenn das Zertifikat zu alt ist.</returns>
        public bool IsReceivingOfficeCertificateTooOldFor(AbsenderOnlineversand absender)
        {
            using (var dbAction = new Eve.DB.DbAction(false))
            {
                var info = new EveInfo(dbAction.Session, absender);
                return info.IsReceivingOfficeCertificateTooOld;
            }
        }

        /// <summary>
        /// Erzeugt eine Datensitzung für die aktuelle Lohnfirma im Kontext
        /// des aktuellen Mandanten.
        /// </summary>
        /// <returns>Neue Datensitzung.</returns>
        public static ISessionFactory GetLohnSessionFactory()
        {
            // Passes the current office company id to the overload that takes an explicit company
            // id.
            return GetLohnSessionFactory(DOffice.CompanyId);
        }

        /// <summary>
        /// Erzeugt eine Datensitzung für die angegebene Firma im Kontext
        /// des aktuellen Mandanten.
        /// </summary>
        /// <param name="companyId">ID der Firma (-1 für Standardfirma).</param>
        /// <returns>Neue Datensitzung.</returns>
        public static ISessionFactory GetLohnSessionFactory(int companyId)
        {
            return DatabaseHelper.SessionFactory;
        }

        /// <summary>
        /// Bricht die aktuelle Operation ab und setzt das <see cref="IsAborted"/> Flag.
        /// </summary>
        public void Abort()
        {
            _abort = true;
        }

        /// <summary>
        /// Liest die Transfer-Einstellungen
        /// </summary>
        public EveSettings GetSettings()
        {
            using (var db = new DB.DbAction(false))
            {
                // Ordering by EveSettingsId makes the row with the lowest id the one returned; the
                // result is null when the table is empty.
                return db.Session.Query<EveSettings>().OrderBy(x => x.EveSettingsId).FirstOrDefault();
            }
        }

        /// <summary>
        /// Ermittelt ob für den Mandanten ein ITSG-Zertifikat vorhanden ist.
        /// </summary>
        /// <param name="mandant">Mandant.</param>
        /// <returns>Liefert <c>true</c> wenn ein ITSG-Zertifikat vorhanden ist.</returns>
        public bool HasItsgCertificateFor(Mandant mandant)
        {
            // The DbAction stays open while the client's sender and its certificate are read; a
            // client without a sender has no certificate.
            using (new DB.DbAction(false))
            {
                if (mandant.Absender == null)
                {
                    return false;
                }

                return HasItsgCertificateForInternal(mandant.Absender);
            }
        }

        /// <summary>
        /// Ermittelt ob für den Absender ein ITSG-Zertifikat vorhanden ist.
        /// </summary>
        /// <param name="absender">Absender.</param>
        /// <returns>Liefert <c>true</c> wenn ein ITSG-Zertifikat vorhanden ist.</returns>
        public bool HasItsgCertificateFor(AbsenderOnlineversand absender)
        {
            using (new DB.DbAction(false))
            {
                return HasItsgCertificateForInternal(absender);
            }
        }

        /// <summary>
        /// Fragt die Betriebsnummern bei der Rückmeldung (neues Soko-Verfahren) aus dem Extra-Kom-Server ab.
        /// </summary>
        /// <param name="mandant">Mandant.</param>
        /// <returns>Liefert alle zurückgemeldeten Betriebsnummern.</returns>
        public IEnumerable<ExtraQueryProcessingResult> EveSvReceiveKomServerSvNumbers(Mandant mandant)
        {
            // Passes no receiver, so the query is not restricted to one receiver.
            return EveSvReceiveKomServerSvNumbers(mandant, null);
        }

        /// <summary>
        /// Fragt die IDs entsprechende Bescheinigungen bei der Rückmeldung des Rentenversicherung aus dem Extra-Kom-Server ab.
        /// <paramref name="empfaengerBn"/> kann angegeben werden, um die Abfrage auf den angegebenen Empfänger einzuschränken.
        /// </summary>
        /// <param name="mandant">Mandant.</param>
        /// <param name="empfaengerBn">Empfänger.</param>
        /// <returns>Liefert alle zurückgemeldeten Bescheinigungen.</returns>
        public IEnumerable<ExtraQueryProcessingResult> EveSvReceiveKomServerSvNumbers(Mandant mandant, string empfaengerBn)
        {
            // Fixes the transfer method to the immediate-report procedure and the message type to
            // VSA.
            return EveSvReceiveKomServerResponses(mandant, EveUebertragungsVerfahren.ExtraSofortMeldung, EveMeldeDatenVerfahrensKuerzel.VSA, empfaengerBn);
        }

        /// <summary>
        /// Fragt die bereitgestellten Daten aus dem Extra-Kom-Server ab.
        /// <paramref name="empfaengerBn"/> kann angegeben werden, um die Abfrage auf den angegebenen Empfänger einzuschränken.
        /// </summary>
        /// <param name="mandant">Mandant.</param>
        /// <param name="transferMethod">Übertragungsverfahren.</param>
        /// <param name="messageType">Nachrichtentyp.</param>
        /// <param name="empfaengerBn">Empfänger.</param>
        /// <returns>Liefert alle zurückgemeldeten Bescheinigungen.</returns>
        public IReadOnlyCollection<ExtraQueryProcessingResult> EveSvReceiveKomServerResponses(Mandant mandant, EveUebertragungsVerfahren transferMethod, EveMeldeDatenVerfahrensKuerzel messageType, string empfaengerBn = null)
        {
            // Picks the handler factory by transfer method and message type; the cast throws
            // InvalidCastException if the factory creates a handler of another type.
            var factory = TransferHandlerFactories.GetFactory(transferMethod, messageType);
            using (var session = SessionFactory.OpenSession())
            {
                using (var transaction = session.BeginTransaction())
                {
                    // The handler is bound to this new session, so records it saves take part in
                    // the transaction committed below.
                    var handler = (Eve.Uebertragung.Extra14.TransferMethodHandler) factory.CreateHandler(this, session);
                    var result = EveSvReceiveKomServerResponses(session, mandant, handler, messageType, empfaengerBn);
                    // Committed only if the query and the processing did not throw; the results
                    // are returned after the commit.
                    transaction.Commit();
                    return result;
                }
            }
        }

        /// <summary>
        /// Fragt die bereitgestellten Daten aus dem Extra-Kom-Server ab.
        /// <paramref name="empfaengerBn"/> kann angegeben werden, um die Abfrage auf den angegebenen Empfänger einzuschränken.
        /// </summary>
        /// <param name="mandant">Mandant.</param>
        /// <param name="handler">Übertragungsverfahren.</param>
        /// <param name="messageType">Nachrichtentyp.</param>
        /// <param name="empfaengerBn">Empfänger.</param>
        /// <returns>Liefert alle zurückgemeldeten Bescheinigungen.</returns>
        public IReadOnlyCollection<ExtraQueryProcessingResult> EveSvReceiveKomServerResponses(ISession session, Mandant mandant, Eve.Uebertragung.Extra14.TransferMethodHandler handler, EveMeldeDatenVerfahrensKuerzel messageType, string empfaengerBn = null)
        {
            // Locks on the instance, so concurrent calls on the same EveMain run one after
            // another; calls on other instances are not blocked.
            lock (this)
            {
                // Copied into a list so an optional receiver filter can be added to the base query
                // arguments.
                var query = ExtraDataRequestArgumentFactory.Verfahrenskuerzel(messageType, handler.KommunikationsserverBetriebsnummer).ToList();
                if (!string.IsNullOrEmpty(empfaengerBn))
                {
                    // Adds an equality condition on the ReceiverID property when empfaengerBn is
                    // given.
                    query.Add(new DataRequestArgumentType
                    {
                        property = ExtraPropertyName.ReceiverID,
                        type = XSDPrefixedTypeCodes1.@string,
                        ItemsElementName = new[] { ItemsChoiceType4.eq },
                        Items = new object[]
                        {
                                    new OperandType
                                    {
                                        Value = empfaengerBn
                                    }
                        }
                    });
                }

                var request = new DataRequestType
                {
                    version = DataRequestTypeVersion.Item30,
                    Query = query.ToArray()
                };

                // Loads the feedback entries that still need an acknowledgement before the server
                // is queried, grouped by TrackingId; a lookup returns an empty sequence for
                // unknown keys, so the indexer in the loop does not throw.
                var openAckRequests = session.Query<EveServerFeedback>().Where(x => x.IsAckRequired).ToLookup(x => x.TrackingId);

                var result = handler.Query(mandant, request);
                // Materialised once, so the processed results and their AckRequests are not
                // produced a second time by the later enumerations.
                var queryResult = handler.ProcessQueryResult(mandant, result).ToList();

                var ackRequests = queryResult.SelectMany(x => x.AckRequests);
                var acknowledgementsToSend = new List<EveServerFeedback>();
                foreach (var ackRequest in ackRequests)
                {
                    // Acknowledgement requests that come back without a client are assigned to the
                    // queried client before they are saved.
                    if (ackRequest.Mandant == null)
                    {
                        ackRequest.Mandant = mandant;
                    }

                    // Example: if two stored entries carry tracking id T and only one has the same
                    // transfer method and message type as the new request, that one and the new
                    // request are both queued for acknowledgement.
                    var matchingAckRequests = openAckRequests[ackRequest.TrackingId].Where(x => x.TransferMethod == ackRequest.TransferMethod && x.MessageType == ackRequest.MessageType).ToList();
                    acknowledgementsToSend.AddRange(matchingAckRequests);

                    acknowledgementsToSend.Add(ackRequest);

                    // Each new request is saved through the handler's session whether or not the
                    // acknowledgement is sent.
                    handler.Session.Save(ackRequest);
                }

                // Acknowledgements are sent only when this application-mode flag is set; without
                // it the saved requests remain open for a later call.
                if (DApplicationModeInfo.IsAcknowledgeWhileDebuggingAllowed)
                {
                    try
                    {
                        // Any failure while sending acknowledgements is swallowed, so the query
                        // result is still returned and the saved requests stay in the session.
                        handler.AcknowledgeProcessingResult(acknowledgementsToSend);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                return queryResult;
            }
        }

        /// <summary>
        /// Sendet die angegebene Versanddatei über das angegebene Verfahren (wie von der DB übergeben).
        /// </summary>
        /// <param name="idEveDatenSendung">ID der Versanddatei.</param>
        /// <returns>Rückgabecode.</returns>
        public EveSvSendReturnCode EveSvSend(int idEveDatenSendung)
        {
            try
            {
                // When the flag is set, pending receipts for the asynchronous and the synchronous
                // procedure of the current client are sent first; each of those calls commits in
                // its own DbAction.
                if (DApplicationModeInfo.IsAcknowledgeWhileDebuggingAllowed)
                {
                    EveSvSendQuittungen(DOffice.MandantId);
                    EveSofortSendQuittungen(DOffice.MandantId);
                }

                var info = default(UebertragungReturnInfo);
                using (var dbAction = new DB.DbAction())
                {
                    EveDatenSendung datenSendung;
                    try
                    {
                        // Load failures are logged and rethrown wrapped in EveException; a missing
                        // record is reported with a separate EveException below.
                        datenSendung = DB.DbOperation.GetDatenSendungById(idEveDatenSendung);
                    }
                    catch (System.Exception ex)
                    {
                        _log.Error("Fehler beim Laden der Versanddaten aus DB", ex);
                        throw new EveException("Fehler beim Laden der Versanddaten aus DB", ex);
                    }
                    if (datenSendung == null)
                    {
                        _log.Error("Datensatz nicht gefunden");
                        throw new EveException("Datensatz nicht gefunden");
                    }

                    var absender = datenSendung.MeldeDaten.Mandant.Absender;

                    // A null transfer means the record's procedure is not supported; the method
                    // then returns code 11 without committing anything.
                    var uebertragung = UebertragungFactory.CreateUebertragung(this, datenSendung, absender);
                    if (uebertragung == null)
                    {
                        return EveSvSendReturnCode.UebertragungsVerfahrenNichtUnterstuetzt;
                    }

                    // A missing license type is treated as Trial, so usage statistics are recorded
                    // for Trial and unlicensed installations only.
                    var om = new LicenseQuery().GetModuleLicenseType("om");
                    if ((om ?? LicenseType.Trial) == LicenseType.Trial)
                    {
                        // Statistik nur für nicht-kommerzielle Kunden aufnehmen
                        using (var statelessSession = SessionFactory.OpenStatelessSession())
                        {
                            var statisticsClient = new StatisticsClient(statelessSession);
                            statisticsClient.AddModuleUsages("Olümp", "Send", new Dictionary<string, object>
                            {
                                {"Id", datenSendung.EveDatenSendungId},
                                {"TransferMethod", datenSendung.Verfahren},
                                {"Status", datenSendung.VersandStatus},
                                {"IsTest", datenSendung.MeldeDaten.TestMerker},
                                {"MessageType", datenSendung.MeldeDaten.VerfahrensKuerzel}
                            });
                        }
                    }

                    // Read before Send so that it describes the state left by a previous attempt,
                    // not by this one.
                    var isPrevSendSuccessful = datenSendung.VersandStatus == EveVersandStatus.Gesendet;
                    info = uebertragung.Send();
                    // The protocol entry is left untouched only if a previous send succeeded and
                    // an existing entry has already been acknowledged.
                    var dontUpdateProtocolEntry = isPrevSendSuccessful && datenSendung.ProtocolEntry != null && datenSendung.ProtocolEntry.IsAcknowledged;
                    if (!dontUpdateProtocolEntry)
                    {
                        // Protokolleintrag anlegen / aktualisieren
                        var receivingOffice = DB.DbOperation.FindReceiverForCompanyId(datenSendung.MeldeDaten.EmpfaengerBN);
                        // A new entry is created when none exists or the previous attempt was not
                        // successful; a resend after success reuses the existing unacknowledged
                        // entry.
                        if (datenSendung.ProtocolEntry == null || !isPrevSendSuccessful)
                        {
                            datenSendung.ProtocolEntry = datenSendung.CreateProtocolEntry("Send", datenSendung.GetFixedSendMessageType(), receivingOffice, datenSendung.MeldeDaten.Mandant);
                        }

                        // The response is written unless the entry is marked as an error and the
                        // current send succeeded; an error entry is updated only by another
                        // failure.
                        if (!datenSendung.ProtocolEntry.IsError || !info.IsSuccess)
                        {
                            datenSendung.ProtocolEntry.Response = UebertragungReturnInfo.GetFormatted(info);
                            // Falls back to the record's status message when the formatted
                            // transfer result is empty.
                            if (string.IsNullOrEmpty(datenSendung.ProtocolEntry.Response))
                            {
                                datenSendung.ProtocolEntry.Response = datenSendung.StatusMessage;
                            }

                            // Sets a destination label only for the compatibility wrapper around
                            // the two handler types checked here; other transfers keep the entry's
                            // existing value.
                            if (uebertragung is UebertragungCompatibility compatibility)
                            {
                                if (compatibility.Handler is Eve.Uebertragung.Gkv.GkvTransferMethodHandler)
                                {
                                    datenSendung.ProtocolEntry.DestinationEmail = "Kom-Server";
                                }
                                else if (compatibility.Handler is Eve.Uebertragung.Dsrv.DsrvTransferMethodHandler)
                                {
                                    datenSendung.ProtocolEntry.DestinationEmail = "DSRV-Server";
                                }
                            }
                        }

                        // SaveOrUpdate inserts a newly created entry or updates an existing one in
                        // the same transaction as the transmission record.
                        dbAction.Session.SaveOrUpdate(datenSendung.ProtocolEntry);
                    }

                    // The transmission record is updated and committed even when the protocol
                    // entry was left untouched.
                    dbAction.Session.Update(datenSendung);
                    dbAction.Transaction.Commit();
                }

                // A null result or an unset code maps to None instead of being cast.
                if (info == null || info.Code == default(UebertragungReturnCode))
                {
                    return EveSvSendReturnCode.None;
                }

                // A failed transfer with a message is raised as ElenaSendException; a failed
                // transfer without a message falls through and is returned as a code.
                if (info.Code != UebertragungReturnCode.Ok && !string.IsNullOrWhiteSpace(info.Meldung))
                {
                    throw new ElenaSendException(info.Meldung, info.Hinweis);
                }

                // The cast maps by numeric value, so the numbers of UebertragungReturnCode and
                // EveSvSendReturnCode must correspond.
                return (EveSvSendReturnCode) info.Code;
            }
            finally
            {
                // Runs on success, early return and exception, so the abort flag never outlives
                // this send.
                ResetAbort();
            }
        }

        /// <summary>
        /// Sendet Quittungen über Versand- und Empfangsquittungen über DSRV-Asynchronverfahren.
        /// </summary>
        /// <param name="mandantId">Mandanten-ID.</param>
        public void EveSvSendQuittungen(int mandantId)
        {
            // Builds a receipt transfer for the asynchronous procedure of the client and sends it;
            // a null transfer means there is nothing to acknowledge.
            using (var dbAction = new DB.DbAction())
            {
                var mandant = dbAction.Session.Load<Mandant>(mandantId);
                try
                {
                    var uebertragung = UebertragungFactory.CreateSvQuittierung(dbAction.Session, this, mandant, EveUebertragungsVerfahren.ExtraSvMeldung);
                    if (uebertragung != null)
                    {
                        // The send result is only logged; the method returns no status to its
                        // caller.
                        var msg = uebertragung.Send().Code == UebertragungReturnCode.Ok ? "Quittierung erfolgreich" : "Quittierung nicht erfolgreich";
                        _log.Info(msg);
                    }
                }
                catch (System.Exception ex)
                {
                    // On an exception the method returns before Commit, so nothing from this
                    // DbAction is committed.
                    _log.Error("Fehler bei der Quittierung von SV-Übertragungen", ex);
                    return;
                }
                dbAction.Transaction.Commit();
            }
        }

        /// <summary>
        /// Sendet Quittungen über Versand- und Empfangsquittungen über DSRV-Synchronverfahren.
        /// </summary>
        /// <param name="mandantId">Mandanten-ID.</param>
        public void EveSofortSendQuittungen(int mandantId)
        {
            // Same sequence as EveSvSendQuittungen, but for the synchronous immediate-report
            // procedure.
            using (var dbAction = new DB.DbAction())
            {
                var mandant = dbAction.Session.Load<Mandant>(mandantId);
                try
                {
                    var uebertragung = UebertragungFactory.CreateSvQuittierung(dbAction.Session, this, mandant, EveUebertragungsVerfahren.ExtraSofortMeldung);
                    if (uebertragung != null)
                    {
                        var msg = uebertragung.Send().Code == UebertragungReturnCode.Ok ? "Quittierung erfolgreich" : "Quittierung nicht erfolgreich";
                        _log.Info(msg);
                    }
                }
                catch (System.Exception ex)
                {
                    // On an exception the method returns before Commit, so nothing from this
                    // DbAction is committed.
                    _log.Error("Fehler bei der Quittierung von SV-Übertragungen", ex);
                    return;
                }
                dbAction.Transaction.Commit();
            }
        }

        /// <summary>
        /// Ermittelt Detailinformationen zu einer Übertragung via Extra.
        /// </summary>
        /// <param name="idDatenSendung">ID der Datensendung.</param>
        /// <returns>Detailinformationen.</returns>
        public Uebertragung.ExtraSvMeldung.SvDetails EveGetSvDetails(int idDatenSendung)
        {
            // Loads the transmission inside a DbAction and wraps it in SvDetails; the abort flag
            // is cleared afterwards even on failure.
            try
            {
                using (new DB.DbAction(false))
                {
                    EveDatenSendung datenSendung;
                    try
                    {
                        datenSendung = DB.DbOperation.GetDatenSendungById(idDatenSendung);
                    }
                    catch (System.Exception ex)
                    {
                        // The id is included in the message so the failing record can be
                        // identified in the log.
                        var msg = $"Fehler beim Laden der Versanddaten aus DB (ID {idDatenSendung})";
                        _log.Error(msg, ex);
                        throw new EveException(msg, ex);
                    }
                    if (datenSendung == null)
                    {
                        var msg = $"Datensatz nicht gefunden (ID {idDatenSendung})";
                        _log.Error(msg);
                        throw new EveException(msg);
                    }

                    return new Uebertragung.ExtraSvMeldung.SvDetails(datenSendung);
                }
            }
            finally
            {
                ResetAbort();
            }
        }

        /// <summary>
        /// Ermittelt Detailinformationen zu einer Übertragung via Extra.
        /// </summary>
        /// <param name="idDatenSendung">ID der Datensendung.</param>
        /// <returns>Detailinformationen.</returns>
        public MessageInfo GetMessageInfo(int idDatenSendung)
        {
            // Parses the stored report data into a MessageInfo for the listed procedures only; any
            // other procedure returns null.
            try
            {
                using (new DB.DbAction(false))
                {
                    EveDatenSendung datenSendung;
                    try
                    {
                        datenSendung = DB.DbOperation.GetDatenSendungById(idDatenSendung);
                    }
                    catch (System.Exception ex)
                    {
                        var msg = $"Fehler beim Laden der Versanddaten aus DB (ID {idDatenSendung})";
                        _log.Error(msg, ex);
                        throw new EveException(msg, ex);
                    }
                    if (datenSendung == null)
                    {
                        var msg = $"Datensatz nicht gefunden (ID {idDatenSendung})";
                        _log.Error(msg);
                        throw new EveException(msg);
                    }
                    MessageInfo mi = null;
                    var md = datenSendung.MeldeDaten;
                    switch (md.VerfahrensKuerzel)
                    {
                        case EveMeldeDatenVerfahrensKuerzel.DUA:
                        case EveMeldeDatenVerfahrensKuerzel.Storno:
                        case EveMeldeDatenVerfahrensKuerzel.Aaeg:
                        case EveMeldeDatenVerfahrensKuerzel.Uub:
                        case EveMeldeDatenVerfahrensKuerzel.Insolv:
                        case EveMeldeDatenVerfahrensKuerzel.BEA:
                        case EveMeldeDatenVerfahrensKuerzel.AAG:
                        case EveMeldeDatenVerfahrensKuerzel.BNA:
                        case EveMeldeDatenVerfahrensKuerzel.UV:
                            // Message.Read parses the stored bytes, and MessageInfo.Create
                            // combines the result with the file name and the procedure code.
                            mi = MessageInfo.Create(Message.Read(md.Daten), md.DateiName, md.VerfahrensKuerzel);
                            break;
                    }

                    return mi;
                }
            }
            finally
            {
                ResetAbort();
            }
        }

        /// <summary>
        /// Führt Online-Versand CRL-Check im Hintergrund aus.
        /// </summary>
        public void LoadAnnahmeAgvs()
        {
            // Checks every sender that has a valid ITSG certificate, and the loader filter always
            // returns true, so downloads happen regardless of SysRenewEndpointCertsAutomatic.
            LoadAnnahmeAgvs(HasItsgCertificateForInternal, loader => true);
        }

        /// <summary>
        /// Führt Online-Versand CRL-Check im Hintergrund aus.
        /// </summary>
        public void LoadAnnahmeAgvs(Func<AbsenderOnlineversand, bool> predicate)
        {
            // Loads the list of senders first, then downloads for each sender that passes the
            // filter, all in one DbAction that is committed at the end.
            try
            {
                using (var dbAction = new DB.DbAction())
                {
                    foreach (var absender in dbAction.Session.Query<AbsenderOnlineversand>().ToList())
                    {
                        if (predicate(absender))
                        {
                            // In this overload the automatic-renewal setting is checked for each
                            // sender, after the filter has accepted it.
                            if (DConfiguration.SysRenewEndpointCertsAutomatic)
                            {
                                new LoadAnnahmeAgv(dbAction.Session, absender).LoadPublicCertsFromUrl();
                            }
                        }
                    }

                    // The null-conditional skips the commit when the DbAction has no transaction.
                    dbAction.Transaction?.Commit();
                }
            }
            finally
            {
                ResetAbort();
            }
        }

        /// <summary>
        /// Führt Online-Versand CRL-Check im Hintergrund aus.
        /// </summary>
        public void LoadAnnahmeAgvs(Func<AbsenderOnlineversand, bool> predicateAbsender, Func<LoadAnnahmeAgv, bool> predicateLoader)
        {
            // Like the single-filter overload, but the loader is built first so the second filter
            // can inspect it before any download, and the renewal setting is not consulted.
            try
            {
                using (var dbAction = new DB.DbAction())
                {
                    foreach (var absender in dbAction.Session.Query<AbsenderOnlineversand>().ToList())
                    {
                        if (predicateAbsender(absender))
                        {
                            var loader = new LoadAnnahmeAgv(dbAction.Session, absender);
                            if (predicateLoader(loader))
                            {
                                loader.LoadPublicCertsFromUrl();
                            }
                        }
                    }

                    dbAction.Transaction?.Commit();
                }
            }
            finally
            {
                ResetAbort();
            }
        }

        /// <summary>
        /// Lädt die aLA-Zertifikate des angegebenen Absenders.
        /// </summary>
        /// <param name="absender">Absender.</param>
        public void LoadAnnahmeAgv(AbsenderOnlineversand absender, params AbsenderOnlineversand[] zusaetzlicheAbsender)
        {
            // Downloads for the main sender and then for each additional sender in one
            // transaction; an exception stops the remaining downloads and skips the commit.
            try
            {
                using (var dbAction = new DB.DbAction())
                {
                    new LoadAnnahmeAgv(dbAction.Session, absender).LoadPublicCertsFromUrl();
                    foreach (var absender2 in zusaetzlicheAbsender)
                    {
                        new LoadAnnahmeAgv(dbAction.Session, absender2).LoadPublicCertsFromUrl();
                    }

                    dbAction.Transaction?.Commit();
                }
            }
            finally
            {
                ResetAbort();
            }
        }

        /// <summary>
        /// Übernimmt alle Importdateien, die vom Dateiversand ins EVEIMPORT-Verzeichnis geschrieben wurden.
        /// </summary>
        public void LoadImportDateien()
        {
            // Reads report files from a fixed data-exchange folder under the user's Personal
            // folder, imports each one in its own DbAction, then moves failed files into an error
            // subfolder and deletes imported ones; any other failure is only logged, so this
            // method does not throw.
            try
            {
                var errorFiles = new List<string>();
                var successFiles = new List<string>();

                var importDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "QUANEDEX Office", "Datenaustausch");
                var errorDir = Path.Combine(importDir, "Importfehler");

                var dirInfo = new DirectoryInfo(importDir);
                // A missing folder means there is nothing to import.
                if (!dirInfo.Exists)
                {
                    return;
                }

                var files = new List<Tuple<MessageFileName, FileInfo>>();
                foreach (var fileInfo in dirInfo.GetFiles())
                {
                    // Files whose names MessageFileName cannot parse are ignored and stay in the
                    // folder.
                    if (MessageFileName.TryParse(fileInfo.Name, out MessageFileName messageFileName))
                    {
                        files.Add(Tuple.Create(messageFileName, fileInfo));
                    }
                }

                // Files are imported grouped by procedure code and, within a procedure, in
                // ascending numeric order.
                files = files
                    .OrderBy(x => x.Item1.MethodEnum)
                    .ThenBy(x => x.Item1.IntNumber)
                    .ToList();
                foreach (var entry in files)
                {
                    var fileInfo = entry.Item2;
                    var messageFileName = entry.Item1;
                    byte[] data;
                    try
                    {
                        // An unreadable file is marked as failed without opening a database scope.
                        data = File.ReadAllBytes(fileInfo.FullName);
                    }
                    catch
                    {
                        errorFiles.Add(fileInfo.FullName);
                        continue;
                    }

                    using (var dbAction = new DB.DbAction())
                    {
                        var doCommit = true;
                        var hasError = false;
                        try
                        {
                            bool ok;
                            // Dispatch by procedure: UV master data, AAG response, A1, and every
                            // other procedure as a social-insurance import.
                            switch (messageFileName.MethodEnum)
                            {
                                case EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvuStammdaten: // Uvu/Eltam
                                    ok = ImportUvu(dbAction.Session, messageFileName, data);
                                    break;
                                case EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung: // AAG
                                    ok = ImportIxvalio(dbAction.Session, messageFileName, data);
                                    break;
                                case EveMeldeDatenVerfahrensKuerzel.A1: // V04 A1
                                    ok = ImportA1(dbAction.Session, messageFileName, data);
                                    break;
                                default:
                                    ok = ImportSv(dbAction.Session, messageFileName, data);
                                    break;
                            }

                            // A false result still leaves doCommit true, so whatever the importer
                            // wrote is committed while the file is treated as failed.
                            if (!ok)
                            {
                                hasError = true;
                                _log.Info($"Es konnten keine Daten aus {fileInfo.Name} importiert werden.");
                            }
                            else
                            {
                                _log.Info($"Daten aus {fileInfo.Name} importiert");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // An exception skips the commit, so the importer's changes for this
                            // file are not committed.
                            _log.Warn($"Daten konnten nicht aus der Datei {fileInfo.Name} gelesen werden.", ex);
                            hasError = true;
                            doCommit = false;
                        }

                        if (doCommit)
                        {
                            dbAction.Session.Flush();
                            dbAction.Transaction.Commit();
                        }

                        if (hasError)
                        {
                            errorFiles.Add(fileInfo.FullName);
                        }
                        else
                        {
                            successFiles.Add(fileInfo.FullName);
                        }
                    }
                }

                var name = string.Empty;
                try
                {
                    foreach (var file in errorFiles)
                    {
                        name = file;
                        // The new name puts the local time
                        // (year-month-day--hour-minute-second-millisecond-) before the original
                        // file name, so repeated failures of the same file do not collide.
                        var newName = $"{DateTime.Now:yyyy-MM-dd--HH-mm-ss-fff-}{Path.GetFileName(file)}";
                        var newPath = Path.Combine(errorDir, newName);
                        // CreateDirectory does nothing when the folder already exists, so calling
                        // it for each file is harmless.
                        Directory.CreateDirectory(errorDir);
                        File.Move(file, newPath);
                    }
                }
                catch (System.Exception ex)
                {
                    // The first failed move ends the loop, so later error files stay in the import
                    // folder.
                    _log.Warn($"Fehler beim Verschieben der Importdatei {name} ins Sicherungsverzeichnis", ex);
                }

                try
                {
                    foreach (var file in successFiles)
                    {
                        name = file;
                        // The first failed delete ends the loop, so later imported files remain
                        // and would be read again next time.
                        File.Delete(file);
                    }
                }
                catch (System.Exception ex)
                {
                    _log.Warn($"Fehler beim Löschen der Importdatei {name}.", ex);
                }
            }
            catch (System.Exception ex)
            {
                _log.Warn($"Fehler beim Verarbeiten von Rückmeldungen im DEÜV-Verfahren", ex);
            }
        }

        /// <summary>
        /// Übernimmt alle Meldedateien aus der Importtabelle.
        /// </summary>
        /// <returns>Anzahl erfolgreich übernommener Importe.</returns>
        public int LoadMeldeDaten()
        {
            // First imports the folder files, then takes over every EveImport row with status Neu
            // as a data transmission, one DbAction per row, and returns how many succeeded.
            try
            {
                LoadImportDateien();
                List<EveImport> importList;
                using (var dbAction = new DB.DbAction())
                {
                    // The list is read with its client eagerly fetched and the DbAction is closed
                    // before processing, so each row is later reattached by Update.
                    importList = dbAction.Session.Query<EveImport>().Fetch(x => x.Mandant).Where(x => x.Status == EveImportStatus.Neu).ToList();
                }

                var n = 0;
                foreach (var importInfo in importList)
                {
                    using (var dbAction = new DB.DbAction())
                    {
                        try
                        {
                            if (importInfo.Status == EveImportStatus.Neu)
                            {
                                switch (importInfo.Method)
                                {
                                    case EveMeldeDatenVerfahrensKuerzel.LSA: // 2016
                                    case EveMeldeDatenVerfahrensKuerzel.LSB: // Ab 2017
                                        // LSA and LSB imports are written as ELSTER transmissions
                                        // stamped with the current operation id.
                                        if (DB.DbOperation.WriteElsterDatenSendung(importInfo.Data, importInfo.FileName, importInfo.Created, importInfo.Method, importInfo.Mandant, GetOperationId()) == null)
                                        {
                                            _log.Error("Elstermeldung konnte nicht übernommen werden");
                                            // continue skips the status update and commit below,
                                            // so the row stays Neu and is tried again on the next
                                            // call.
                                            continue;
                                        }
                                        break;
                                    default:
                                        // Other procedures are parsed from the stored bytes; a
                                        // mismatch with the recorded procedure is only logged, and
                                        // the procedure found in the data wins.
                                        var mdd = EveFileInfo.FromBytes(importInfo.Data, importInfo.FileName);
                                        if (mdd.Verfahren != importInfo.Method)
                                        {
                                            _log.Warn($"Verfahren {mdd.Verfahren} stimmt nicht mit EVEIMPORT-Verfahren {importInfo.Method} überein, verwende {mdd.Verfahren}");
                                        }
                                        // Passes null as the requested method, so the transfer
                                        // method is derived only from the parsed data.
                                        DB.DbOperation.WriteDatenSendung(GetUebertragungsVerfahren(mdd, null), EveVersandStatus.Bereitgestellt, mdd, importInfo.Mandant, GetOperationId(), 0);
                                        break;
                                }

                                importInfo.Status = EveImportStatus.Erfolgreich;
                                n++;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // The row is marked Fehler with both the short message and the full
                            // exception text, and that state is committed.
                            _log.Error($"Übernahme der Meldedatei {importInfo.FileName} fehlgeschlagen", ex);
                            importInfo.Status = EveImportStatus.Fehler;
                            importInfo.ErrorMessage = ex.Message;
                            importInfo.DetailedErrorMessage = ex.ToString();
                        }
                        // Successful and failed rows both get a modification time and are
                        // committed in their own transaction.
                        importInfo.Modified = DateTime.Now;
                        dbAction.Session.Update(importInfo);
                        dbAction.Transaction.Commit();
                    }
                }
                return n;
            }
            finally
            {
                ResetAbort();
            }
        }



        /// <summary>
        /// Überprüft ob eine Datendatei erneut versandt werden kann.
        /// </summary>
        /// <param name="idDatenSendung">ID der Datensendung.</param>
        /// <returns>Liefert eine <see cref="InfoErneuteBereitstellung"/>.</returns>
        public InfoErneuteBereitstellung UeberpruefeErneuteBereitstellung(int idDatenSendung)
        {
            // Delegates the resend check for the given id to VersandSteuerung.
            return VersandSteuerung.UeberpruefeErneuteBereitstellung(idDatenSendung);
        }

        /// <summary>
        /// Überprüft ob eine Datendatei erneut versandt werden kann.
        /// </summary>
        /// <param name="datenSendung">Datensendung.</param>
        /// <returns>Liefert eine <see cref="InfoErneuteBereitstellung"/>.</returns>
        public InfoErneuteBereitstellung UeberpruefeErneuteBereitstellung(EveDatenSendung datenSendung)
        {
            // Delegates the resend check for an already loaded record to VersandSteuerung.
            return VersandSteuerung.UeberpruefeErneuteBereitstellung(datenSendung);
        }

        /// <summary>
        /// Lädt das Zertifikat zur Authentifizierung bei ELSTER-Verfahren.
        /// </summary>
        /// <param name="settings">Transfer-Einstellungen.</param>
        /// <param name="absender">Absender für OnlineVersand.</param>
        /// <returns>X509-Zertifikat.</returns>
        public EveCertificateInfo CreateElsterTransferCertificate(EveSettings settings, AbsenderOnlineversand absender)
        {
            // The configured ELSTER mode decides the source: the sender itself, a stored
            // certificate, or a smart card through a PKCS#11 driver.
            switch (settings.Elster.Mode)
            {
                case ElsterAuthenticationMode.Absender:
                    return new EveCertificateInfo(absender);
                case ElsterAuthenticationMode.Basic:
                    // Takes only valid stored ELSTER entries, newest first by CertStoreId, so the
                    // most recently stored certificate is tried first.
                    var certs = CertStoreDatabase.LoadCerts(absender, CertStoreEntryType.Elster)
                        .Select(x => x.CertStoreEntry)
                        .Where(x => x != null && x.Status == EveCertStoreStatus.Valid)
                        .OrderByDescending(x => x.CertStoreId)
                        .ToList();
                    if (certs.Count == 0)
                    {
                        throw new CryptException("Fehlendes oder unvollständiges ELSTER-Zertifikat.");
                    }

                    System.Exception lastException = null;
                    // The first entry that can be turned into an EveCertificateInfo is returned;
                    // each failure is logged and the next entry is tried.
                    foreach (var eveCertStore in certs)
                    {
                        try
                        {
                            var certificate = new EveCertificateInfo(eveCertStore);
                            return certificate;
                        }
                        catch (System.Exception ex)
                        {
                            _log.Error(ex.Message, ex);
                            lastException = ex;
                        }
                    }
                    // lastException is set here, because the list is not empty and every iteration
                    // either returns or records an exception.
                    throw new CryptException(lastException.Message, lastException, 0);
                case ElsterAuthenticationMode.Plus:
                    System.Exception exception = null;
                    // A missing signature-certificate configuration passes null, which
                    // FindDriverPath answers with null, leading to the driver error below.
                    var path = FindDriverPath(settings.Elster.SignatureCertificate?.Driver);

                    if (!string.IsNullOrEmpty(path))
                    {
                        // The cached store is reused while the driver path stays the same and
                        // replaced when it changes.
                        if (_smartCard == null || _smartCard.Path != path)
                        {
                            _smartCard = new EricZertifikatsspeicher(path);
                        }
                        try
                        {
                            // Opens the smart card with the shared Credentials; any failure is
                            // rethrown as CryptException.
                            return new EveCertificateInfo(_smartCard.Open(), Credentials);
                        }
                        catch (System.Exception ex)
                        {
                            exception = ex;
                        }
                        throw new CryptException(exception.Message, exception, 0);
                    }
                    else
                    {
                        throw new CryptException("Es wurde kein gültiger Treiber für die Smartcard ausgewählt.");
                    }
                default:
                    throw new NotSupportedException(string.Format("Der ELSTER-Zertifikatsmodus {0} wird nicht unterstützt.", settings.Elster.Mode));
            }
        }

        /// <summary>
        /// Gibt die OperationId zurück.
        /// </summary>
        /// <returns>Eindeutige ID des aktuellen Programmablaufs.</returns>
        public Guid GetOperationId()
        {
            // Returns Guid.Empty until an operation id has been set on this instance.
            return _operationId;
        }

        #region SV-Intern

        /// <summary>
        /// Erstellt eine neue OperationId.
        /// </summary>
        public void CreateNewOperationId()
        {
            // Also writes the id into the log4net thread context, so log entries written on this
            // thread can carry it.
            _operationId = Guid.NewGuid();
            ThreadContext.Properties["operation-id"] = _operationId;
        }

        /// <summary>
        /// Maps a parsed report to the transfer method used to send it; procedures not listed map
        /// to None.
        /// </summary>
        internal static UebertragungsVerfahren GetUebertragungsVerfahren(EveFileInfo mdd, UebertragungsVerfahren? requestedMethod)
        {
            switch (mdd.Verfahren)
            {
                case EveMeldeDatenVerfahrensKuerzel.AAG:
                    return UebertragungsVerfahren.ExtraSvMeldung;
                case EveMeldeDatenVerfahrensKuerzel.DUA:
                case EveMeldeDatenVerfahrensKuerzel.Storno:
                case EveMeldeDatenVerfahrensKuerzel.Korr:
                case EveMeldeDatenVerfahrensKuerzel.Uub:
                    {
                            // Only a parsed MessageInfo can be checked further: DSRV messages go
                            // through the immediate-report procedure, otherwise the asynchronous
                            // procedure is used if its configuration allows the message;
                            // everything else falls back to Kks.
                            if (mdd is MessageInfo mi) {
                                if (TransferUtilities.IsDsrvMessage(mi))
                                    return UebertragungsVerfahren.ExtraSofortMeldung;

                                if (Uebertragung.ExtraSvMeldung.ExtraSvKonfig.UebertragungMoeglich(mi, out _)) {
                                    return UebertragungsVerfahren.ExtraSvMeldung;
                                }
                            }

                            return UebertragungsVerfahren.Kks;
                    }
                case EveMeldeDatenVerfahrensKuerzel.Aaeg:
                case EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung:
                    return UebertragungsVerfahren.ExtraSvMeldung;
                case EveMeldeDatenVerfahrensKuerzel.Insolv:
                case EveMeldeDatenVerfahrensKuerzel.BEA:
                    return UebertragungsVerfahren.ExtraElenaMeldung;
                case EveMeldeDatenVerfahrensKuerzel.LSA:
                case EveMeldeDatenVerfahrensKuerzel.LSB:
                    return UebertragungsVerfahren.ElsterMeldung;
                case EveMeldeDatenVerfahrensKuerzel.A1:
                case EveMeldeDatenVerfahrensKuerzel.Rvi2019:
                    // A1 and Rvi2019 reports addressed to the DSRV handler's receiver id go
                    // through the RV procedure; any other receiver uses the GKV procedure.
                    if (mdd.EmpfaengerBetriebsnummer == Eve.Uebertragung.Dsrv.DsrvTransferMethodHandler.ReceiverID)
                        return UebertragungsVerfahren.ExtraRvBea;
                    return UebertragungsVerfahren.ExtraGkv;
                case EveMeldeDatenVerfahrensKuerzel.RvBEA:
                    return UebertragungsVerfahren.ExtraRvBea;
                default:
                    return UebertragungsVerfahren.None;
            }
        }

        /// <summary>
        /// Lets a caller continue under an existing operation id; the log4net thread property is
        /// updated the same way as in CreateNewOperationId.
        /// </summary>
        internal void SetOperationId(Guid opId)
        {
            _operationId = opId;
            ThreadContext.Properties["operation-id"] = _operationId;
        }

        /// <summary>
        /// Setzt das <see cref="IsAborted"/> Flag zurück.
        /// </summary>
        internal void ResetAbort()
        {
            _abort = false;
        }

        #endregion SV-Intern

        #region Zertifikate und private Schlüssel verbinden

        /// <summary>
        /// Builds a PKCS#12 store with one key entry that pairs the private key with the single
        /// certificate, saves it with the password and CryptoAPI-backed randomness, and returns the
        /// PKCS#12 bytes.
        /// </summary>
        internal static byte[] LinkPrivateKeyToCert(Org.BouncyCastle.X509.X509Certificate bcCert, AsymmetricCipherKeyPair rsaKeyPair, SecureString keyPwd)
        {
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry(string.Empty, new AsymmetricKeyEntry(rsaKeyPair.Private),
                new[]
                {
                    new X509CertificateEntry(bcCert)
                });

            var myMs = new MemoryStream();
            // The password is turned into a character array through CertStoreDatabase.ToString
            // before it protects the store.
            store.Save(myMs, CertStoreDatabase.ToString(keyPwd).ToCharArray(), new SecureRandom(new CryptoApiRandomGenerator()));

            return myMs.ToArray();
        }

        /// <summary>
        /// Converts the .NET key and certificate to BouncyCastle, packs them into PKCS#12, and
        /// loads the result back as an X509Certificate2 with an exportable, persisted private key.
        /// </summary>
        private static X509Certificate2 LinkPrivateKeyToCert(X509Certificate2 cert, RSACryptoServiceProvider rsa, SecureString keyPwd)
        {
            var rsaKeyPair = DotNetUtilities.GetRsaKeyPair(rsa);

            return new X509Certificate2(LinkPrivateKeyToCert(DotNetUtilities.FromX509Certificate(cert), rsaKeyPair,
                    keyPwd), keyPwd,
                X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }

        /// <summary>
        /// Creates a self-signed certificate with a new 2048-bit RSA key: subject and issuer are
        /// the same name built from the arguments, and the result includes its private key.
        /// </summary>
        internal static X509Certificate2 CreateTemporaryCertificate(string name, string email, string producerId, string producerVersion, string locality, string country)
        {
            var rsa = new RSACryptoServiceProvider(2048);

            // Create new certificate without private key
            var rsaKeyPair = DotNetUtilities.GetRsaKeyPair(rsa);
            var certGenerator = new X509V3CertificateGenerator();
            var now = DateTime.Now;
            // The validity runs from the start of the current year to the last second of the
            // following year, so a certificate made in year Y is valid through the end of Y+1.
            certGenerator.SetNotAfter(new DateTime(now.Year + 1, 12, 31, 23, 59, 59));
            var notBefore = new DateTime(now.Year, 1, 1);
            certGenerator.SetNotBefore(notBefore);
            // The serial number is the decimal digits of the first of January of the current year,
            // so every certificate created in the same year gets the same serial number.
            certGenerator.SetSerialNumber(new BigInteger($"{notBefore:yyyyMMdd}"));
            var dn = new X509Name($"CN={name}, O={producerId}, OU={producerVersion}, L={locality}, C={country}");
            certGenerator.SetSubjectDN(dn);
            certGenerator.SetIssuerDN(dn);
            certGenerator.SetSignatureAlgorithm("MD5withRSA");
            certGenerator.SetPublicKey(rsaKeyPair.Public);

            // Link private key to certificate
            return LinkPrivateKeyToCert(new X509Certificate2(certGenerator.Generate(rsaKeyPair.Private).GetEncoded()),
                rsa, null);
        }

        #endregion

        #region Import

        private bool ImportSv(ISession session, MessageFileName messageFileName, byte[] data)
        {
            // Imports for the current office client, passing the certificates registered under the
            // store's sender id to the importer, and returns the importer's result.
            var mandant = session.Load<Mandant>(DOffice.MandantId);
            var certs = new OstcCertStore(session, mandant);
            var senders = certs.GetCertificates(certs.SenderId);
            var import = new SvMeldungImport(mandant, data, messageFileName.Name, messageFileName.MethodEnum, senders);
            return import.ExecuteImport(session);
        }

        private bool ImportA1(ISession session, MessageFileName messageFileName, byte[] data)
        {
            var mandant = session.Load<Mandant>(DOffice.MandantId);
            // The file name without extension becomes the payload name; each reported error is
            // logged, and success is taken from the handler's result.
            var xmlPayloadInfo = new XmlPayloadInfo(messageFileName.NameWithoutExtension, data, EveMeldeDatenVerfahrensKuerzel.A1);
            var responseHandler = new A1ResponseHandler(session);
            var result = responseHandler.ProcessA1Response(xmlPayloadInfo, mandant);
            if (result.Fehlermeldungen != null)
            {
                foreach (var fehlerMeldung in result.Fehlermeldungen)
                {
                    _log.ErrorFormat("A1 Importfehler: {0}", fehlerMeldung);
                }
            }

            return result.Erfolg;
        }

        private bool ImportUvu(ISession session, MessageFileName messageFileName, byte[] data)
        {
            // Returns true whenever the import completes without an exception; exceptions reach
            // LoadImportDateien, which then skips the commit.
            var message = Message.Read(data);
            var import = new UvStammdatenImport(session, message, messageFileName.NameWithoutExtension);
            import.ExecuteImport();
            return true;
        }

        private bool ImportIxvalio(ISession session, MessageFileName messageFileName, byte[] data)
        {
            var message = Message.Read(data);
            // The wrapped message is built from the file name and procedure code before the
            // importer version is chosen.
            var messageInfo = MessageInfo.Create(message, messageFileName.Name, messageFileName.MethodEnum);
            // Wir unterscheiden zwischen 2016 (DSRA) & 2017 (Rqot/Dsd) durch die Anwesenheit von DSRA-Blöcken
            if (messageInfo.Message.DSRAV01.Count != 0)
                return ImportIxvalio2016(session, messageInfo);
            
            return ImportIxvalio2017(session, messageInfo);
        }

        private bool ImportIxvalio2017(ISession session, MessageInfo messageInfo)
        {
            // Imports for the current office client against all of that client's companies.
            var mandant = session.Load<Mandant>(DOffice.MandantId);
            _log.DebugFormat("AAG-Import (2017) für Mandant {0}", mandant.Name);

            var import = new ImportAag201701(session, mandant);
            var companies = session.Query<Firma>().Where(x => x.Mandant.Id == mandant.Id).ToList();
            var result = import.Import(messageInfo, companies);
            // Flushes before the status check, so pending changes reach the database even when the
            // import reports a failure; LoadImportDateien commits them in that case.
            session.Flush();
            if (result.Status != ImportStatus.Success)
            {
                return false;
            }

            return true;
        }

        private bool ImportIxvalio2016(ISession session, MessageInfo messageInfo)
        {
            var mandant = session.Load<Mandant>(DOffice.MandantId);
            _log.DebugFormat("AAG-Import (2016) für Mandant {0}", mandant.Name);

#pragma warning disable CS0618
            var import = new ImportAag201601(session, mandant);
#pragma warning restore CS0618

            // Uses the same company set as the newer importer: all companies of the current
            // client.
            var companies = session.Query<Firma>().Where(x => x.Mandant.Id == mandant.Id).ToList();

            // Like the newer path, the session is flushed right after the import, before its
            // status decides the return value.
            var result = import.Import(messageInfo, companies);
            session.Flush();
            if (result.Status != ImportStatus.Success)
            {
                return false;
            }

            return true;
        }

        #endregion Import
        /// <summary>
        /// A sender without a company number has no ITSG certificate; otherwise a valid P12 entry
        /// must be stored for it.
        /// </summary>
        private bool HasItsgCertificateForInternal(AbsenderOnlineversand absender)
        {
            if (string.IsNullOrWhiteSpace(absender.Betriebsnummer))
            {
                return false;
            }

            var entry = CertStoreDatabase.LoadCert(absender, CertStoreEntryType.P12, EveCertStoreStatus.Valid);

            // The status is checked again on the returned entry, so an entry with any other status
            // still counts as missing.
            return entry != null && entry.Status == EveCertStoreStatus.Valid;
        }

        /// <summary>
        /// Tries each registry subkey and value in order and returns the first directory that holds
        /// the driver file; missing keys and empty values are skipped, and null means nothing was
        /// found.
        /// </summary>
        private static string FindByRegistry(string driverFileName, params (string subKey, string valueName)[] registryKeys)
        {
            foreach (var kv in registryKeys)
            {
                // Example: a 64-bit process looks for subkey S under Software\S, a 32-bit process
                // under Software\Wow6432Node\S, both below HKEY_LOCAL_MACHINE.
                var keyName = $"{(Environment.Is64BitProcess ? @"Software" : @"Software\Wow6432Node")}\\{kv.subKey}";

                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, false))
                {
                    var dir = (string)key?.GetValue(kv.valueName);
                    if (string.IsNullOrEmpty(dir))
                    {
                        continue;
                    }

                    var path = Path.Combine(dir, driverFileName);

                    if (File.Exists(path))
                    {
                        return path;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the given subfolders of Program Files and returns the first path where the
        /// driver exists, or null.
        /// </summary>
        private static string FindInProgramFiles(string driverFileName, params string[] paths)
        {
            // A 64-bit process uses ProgramFiles; a 32-bit process uses ProgramFilesX86 on a
            // 64-bit system and ProgramFiles on a 32-bit one.
            var programFiles = Environment.GetFolderPath(Environment.Is64BitProcess
                ? Environment.SpecialFolder.ProgramFiles
                : (Environment.Is64BitOperatingSystem
                    ? Environment.SpecialFolder.ProgramFilesX86
                    : Environment.SpecialFolder.ProgramFiles));

            foreach (var p in paths)
            {
                var path = Path.Combine(programFiles, p, driverFileName);
                if (File.Exists(path))
                {
                    return path;
                }
            }

            return null;
        }

        private static string FindInSystem(string driverFileName)
        {
            // mittels PATH-Variable, System32-Verzeichnis sollte bereits via PATH abgedeckt sein
            return FindInPath(driverFileName);
        }

        /// <summary>
        /// A file name that already exists relative to the current directory wins and is returned
        /// as a full path; otherwise each semicolon-separated PATH entry is tried in order.
        /// </summary>
        private static string FindInPath(string fileName)
        {
            if (File.Exists(fileName))
            {
                return Path.GetFullPath(fileName);
            }

            foreach (var dir in Environment.GetEnvironmentVariable("PATH").Split(';'))
            {
                var path = Path.Combine(dir, fileName);

                if (File.Exists(path))
                {
                    return path;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps known driver file names to their own search routines; the dictionary uses the
        /// default case-sensitive comparer, so only exact spellings find a special search.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, Func<string, string>> _pkcs11PathFinders =
                                new Dictionary<string, Func<string, string>>
                                {
                                    ["gdpkcs11.dll"] = driverFileName => FindInProgramFiles(driverFileName,
                                                                            @"SECUNET\GuDStarSignUSBTokenFuerELSTER"),

                                    ["siqp11.dll"] = driverFileName => FindByRegistry(driverFileName,
                                                            (@"SignCubes", "InstallDir"))
                                };

        /// <summary>
        /// Resolves a PKCS#11 driver file name to a loadable path: null for no name, the bare name
        /// for one specific driver, a special search for known names, and otherwise the PATH
        /// search, which can also return null.
        /// </summary>
        public static string FindDriverPath(string driverFileName)
        {
            if (string.IsNullOrEmpty(driverFileName))
            {
                return null;
            }

            if (string.Equals(driverFileName, "aetpkss1.dll",
                StringComparison.InvariantCultureIgnoreCase))
            {
                // This driver is returned without a directory, and the match ignores case, unlike
                // the dictionary lookup below.
                return "aetpkss1.dll";
            }

            if (_pkcs11PathFinders.TryGetValue(driverFileName, out var finder))
            {
                var result = finder(driverFileName);
                if (!string.IsNullOrEmpty(result))
                {
                    // When a special search finds nothing, the PATH search below is still tried.
                    return result;
                }
            }

            return FindInSystem(driverFileName);
        }

        /// <summary>
        /// Signature for callbacks that are given an import entry and return the ImportAction to
        /// take for it.
        /// </summary>
        public delegate ImportAction QueryDuplicateDataFileActionDelegate(EveImport importInfo);

        

        /// <summary>
        /// EveSvSend returns these values, partly by casting UebertragungReturnCode by number; the
        /// numbering jumps from 2 to 11.
        /// </summary>
        public enum EveSvSendReturnCode
        {
            /// <summary>
            /// Default.
            /// </summary>
            None = 0,

            /// <summary>
            /// Der Versand war erfolgreich.
            /// </summary>
            Ok = 1,

            /// <summary>
            /// Die Bibliothek konnte nicht initialisiert werden.
            /// </summary>
            BibliothekNichtInitialisiert = 2,

            /// <summary>
            /// Das Übertragungs-Verfahren kann nicht ermittelt werden.
            /// </summary>
            UebertragungsVerfahrenNichtUnterstuetzt = 11,

            /// <summary>
            /// Der Versand ist per Mail fehlgeschlagen.
            /// </summary>
            /// <remarks>Diese Option wird nicht mehr verwendet</remarks>
            EMailNichtVersendet = 12,

            /// <summary>
            /// Der Versand ist per HTTP fehlgeschlagen.
            /// </summary>
            /// <remarks>Diese Option wird nicht mehr verwendet</remarks>
            HttpNichtVersendet = 13,

            /// <summary>
            /// Der Versand ist fehlgeschlagen. Die Fehlermeldung liegt in <see cref="UebertragungReturnInfo.Meldung"/>.
            /// </summary>
            UebertragungsFehler = 14
        }
    }
}
