using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using Quanedex.Common.OSTC;
using Quanedex.Entities;

using Eve.Crypt;
using Eve.DB;
using Eve.MeldeDaten;
using Eve.Uebertragung.ExtraSvMeldung;
using Eve.Uebertragung.Gkv;

using ExtraStandard;
using ExtraStandard.Extra14;

using NHibernate;

namespace Eve.Uebertragung.Extra14
{
    /// <summary>
    /// Basis für die Übertragung an einen eXTra-1.4-Kommunikationsserver (GKV oder DSRV): Abruf und Quittierung der
    /// Verarbeitungsergebnisse über die Nachrichten des jeweiligen Servers.
    /// </summary>
    public abstract class ExtraSvTransferMethodHandler : TransferMethodHandler
    {
        protected ExtraSvTransferMethodHandler(EveMain app, ISession session, EveUebertragungsVerfahren transferMethod)
            : base(app, session, transferMethod)
        {
        }

        /// <summary>
        /// Liefert die Adresse des Kommunikationsservers für den Übertragungsschritt.
        /// </summary>
        protected abstract Uri GetUri(ExtraSvStep step);

        /// <summary>
        /// Erstellt die Anfragen nach den Verarbeitungsergebnissen der Datensendungen eines Mandanten.
        /// </summary>
        protected abstract IEnumerable<DataRequestInfo> CreateDataRequests(IReadOnlyCollection<TransmissionInfo> transmissionInfos);

        /// <summary>
        /// Erstellt die Quittung für ein Paket von Rückmeldungen.
        /// </summary>
        protected abstract DataRequestInfo CreateAcknowledge(IReadOnlyCollection<EveServerFeedback> package);

        /// <inheritdoc/>
        public override IReadOnlyCollection<EveServerFeedback> QueryProcessingResult(IReadOnlyCollection<EveDatenSendung> transmissions)
        {
            var ackRequests = new List<EveServerFeedback>();

            foreach (var group in transmissions.GroupBy(x => x.MeldeDaten.Mandant))
            {
                var transmissionInfos = group.Select(x => new TransmissionInfo(x, x.GetFile())).ToList();

                foreach (var requestInfo in CreateDataRequests(transmissionInfos))
                {
                    var queryResult = Execute(requestInfo, ExtraSvStep.QueryResponse, true);
                    queryResult.QueriedTransmissions = group.ToList();
                    SaveRequestInfo(queryResult);

                    if (queryResult.Packages == null)
                        continue;

                    foreach (var processingResult in ProcessQueryResult(group.Key, queryResult))
                    {
                        if (processingResult.AckRequests != null)
                            ackRequests.AddRange(processingResult.AckRequests);
                    }
                }
            }

            return ackRequests;
        }

        /// <inheritdoc/>
        public override void AcknowledgeProcessingResult(IReadOnlyCollection<EveServerFeedback> ackRequests)
        {
            foreach (var package in ackRequests.CreateAcknowledgePackages(null, null))
            {
                var requestResult = Execute(CreateAcknowledge(package), ExtraSvStep.Acknowledge, false);
                var errors = requestResult.Response.TransportHeader.GetFlags()
                    .Where(ExtraStandard.Extra14.ExtraUtilities.IsError)
                    .Select(x => x.AsExtraFlag())
                    .ToList();
                SaveAcknowledgeInfo(package, requestResult, errors);
            }
        }

        /// <summary>
        /// Sendet die Anfrage an den Kommunikationsserver und liest die Antwort.
        /// </summary>
        protected DataRequestResult Execute(DataRequestInfo requestInfo, ExtraSvStep step, bool withDecryption)
        {
            var absender = requestInfo.Mandant.Absender;
            var responseData = Transfer(absender, GetUri(step), requestInfo.RequestData, null);
            var response = ExtraStandard.ExtraUtilities.Deserialize<TransportResponseType>(responseData);
            return new DataRequestResult(requestInfo, responseData, response,
                withDecryption ? GetDecryptionCertificates(absender) : null);
        }

        /// <summary>
        /// Liefert das Zertifikat des Absenders zur Entschlüsselung der Rückmeldungen.
        /// </summary>
        protected IReadOnlyCollection<X509Certificate2> GetDecryptionCertificates(AbsenderOnlineversand absender)
        {
            var certificate = new OstcCertStore(Session, absender).GetCertificate(SenderId.FromBnr(absender.Betriebsnummer));
            return certificate == null ? new X509Certificate2[0] : new[] { certificate };
        }
    }
}
