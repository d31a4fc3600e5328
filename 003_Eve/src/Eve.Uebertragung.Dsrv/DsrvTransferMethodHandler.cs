using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using Quanedex.Common;
using Quanedex.Common.OSTC;
using Quanedex.Entities;

using Eve.Crypt;
using Eve.DB;
using Eve.MeldeDaten;
using Eve.Uebertragung.Dsrv.Messages;
using Eve.Uebertragung.Extra14;
using Eve.Uebertragung.ExtraSvMeldung;
using Eve.Uebertragung.Gkv;

using ExtraStandard;
using ExtraStandard.Extra14;

using NHibernate;

namespace Eve.Uebertragung.Dsrv
{
    /// <summary>
    /// Basis für die Übertragung an die DSRV (eXTra 1.4): Versand, Abruf und Quittierung der Verarbeitungsergebnisse.
    /// </summary>
    public abstract class DsrvTransferMethodHandler : ExtraSvTransferMethodHandler
    {
        /// <summary>
        /// Betriebsnummer der DSRV.
        /// </summary>
        public const string ReceiverID = "66667777";

        private static readonly TransferMethodHandlerCapabilities _capabilities = new TransferMethodHandlerCapabilities
        {
            CanSendMultipleTransmissions = false,
            CanSendMixedTestAndLiveData = false,
            CanReceiveMultipleReponses = true,
            CanReceiveMixedTestAndLiveData = false,
            CanAcknowledgeMultipleResponses = true,
            CanAcknowledgeMixedTestAndLiveData = false,
        };

        /// <summary>
        /// Fuellt eine neue Instanz von der Klasse <see cref="DsrvTransferMethodHandler"/>.
        /// </summary>
        /// <param name="app">Die aktuelle <see cref="EveMain"/>-Instanz.</param>
        /// <param name="session">Die von der Datenschicht benutzte Nhibernate-<see cref="ISession"/>.</param>
        protected DsrvTransferMethodHandler(EveMain app, ISession session)
            : base(app, session, EveUebertragungsVerfahren.ExtraSofortMeldung)
        {
        }

        /// <inheritdoc/>
        public override string KommunikationsserverBetriebsnummer => ReceiverID;

        /// <inheritdoc/>
        public override ITransferMethodHandlerCapabilities Capabilities => _capabilities;

        /// <summary>
        /// Die Abfrage der Verarbeitungsergebnisse wird auf die ResponseID des Versands eingeschränkt.
        /// </summary>
        protected abstract bool ShouldQueryFilterByResponseId { get; }

        /// <summary>
        /// Erstellt den serialisierten DataTransfer für die Datensendungen.
        /// </summary>
        protected abstract byte[] CreateRequestData(IReadOnlyCollection<TransmissionInfo> transmissionInfos);

        /// <summary>
        /// Liefert die Adresse der DSRV für den Übertragungsschritt.
        /// </summary>
        protected abstract Uri GetDsrvUri(ExtraSvStep step, bool isTest);

        /// <summary>
        /// Erstellt die Nachricht für die Abfrage der Verarbeitungsergebnisse.
        /// </summary>
        protected abstract DsrvMessageDataRequest CreateDataRequest();

        /// <summary>
        /// Erstellt die Nachricht für die Quittierung der Verarbeitungsergebnisse.
        /// </summary>
        protected abstract DsrvMessageDataAcknowledge CreateDataAcknowledge();

        private static bool IsTest => DConfiguration.SysSendExtraTestMessage;

        /// <inheritdoc/>
        public override void Send(IEnumerable<EveDatenSendung> transmissions)
        {
            foreach (var transmission in transmissions)
            {
                var file = transmission.GetFile();
                var transmissionInfo = new TransmissionInfo(transmission, file, file.GetReceiverName(Session));
                var absender = transmissionInfo.Mandant.Absender;

                var requestData = CreateRequestData(new[] { transmissionInfo });
                var request = ExtraStandard.ExtraUtilities.Deserialize<TransportRequestType>(requestData);
                var requestId = request.TransportHeader.RequestDetails.RequestID.Value;

                byte[] responseData;
                try
                {
                    responseData = Transfer(absender, GetDsrvUri(ExtraSvStep.SendMessage, IsTest), requestData, null);
                }
                catch (System.Exception)
                {
                    transmission.VersandStatus = EveVersandStatus.Fehlgeschlagen;
                    AddTransfer(ExtraSvStep.SendMessage, requestId, transmission, requestData, new byte[0], false, EveUebertragungsArt.Versenden, true);
                    Session.Update(transmission);
                    throw;
                }

                var response = ExtraStandard.ExtraUtilities.Deserialize<TransportResponseType>(responseData);
                var errors = response.TransportHeader.GetFlags().Where(ExtraStandard.Extra14.ExtraUtilities.IsError).Select(x => x.AsExtraFlag()).ToList();
                var isSuccess = errors.Count == 0;

                var helper = new ExtraInformationHelper(Session, transmission);
                if (helper.SetStatus(EveExtraInformationStep.DataSupliyingSucceeded, response))
                {
                    helper.FillValuesForDataSupply(response);
                }

                transmission.VersandStatus = isSuccess ? EveVersandStatus.Gesendet : EveVersandStatus.Fehlgeschlagen;
                AddTransfer(ExtraSvStep.SendMessage, requestId, transmission, requestData, responseData, isSuccess, EveUebertragungsArt.Versenden, !isSuccess);
                Session.Update(transmission);

                if (!isSuccess)
                {
                    throw new ExtraProtocolException(errors);
                }
            }
        }

        /// <inheritdoc/>
        protected override Uri GetUri(ExtraSvStep step) => GetDsrvUri(step, IsTest);

        /// <inheritdoc/>
        protected override IEnumerable<DataRequestInfo> CreateDataRequests(IReadOnlyCollection<TransmissionInfo> transmissionInfos)
            => new[] { CreateDataRequest().Create(transmissionInfos, ShouldQueryFilterByResponseId) };

        /// <inheritdoc/>
        protected override DataRequestInfo CreateAcknowledge(IReadOnlyCollection<EveServerFeedback> package)
            => CreateDataAcknowledge().Create(package);

        /// <inheritdoc/>
        public override DataRequestResult Query(Mandant mandant, DataRequestType request)
        {
            var requestInfo = CreateDataRequest().Create(mandant, request);
            return Execute(requestInfo, ExtraSvStep.QueryResponse, true);
        }

        /// <inheritdoc/>
        public override DataRequestResult Query(Mandant mandant, ListOfDataRequestType requests)
        {
            throw new NotSupportedException("Die DSRV unterstützt keine mehrere Abfragen in einem Request.");
        }
    }
}
