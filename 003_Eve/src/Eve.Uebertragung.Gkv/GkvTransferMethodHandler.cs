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
using Eve.Uebertragung.Extra14;
using Eve.Uebertragung.ExtraSvMeldung;

using ExtraStandard;
using ExtraStandard.Extra14;

using NHibernate;

namespace Eve.Uebertragung.Gkv
{
    using Messages;

    /// <summary>
    /// Basis für die Übertragung an den GKV-Kommunikationsserver (eXTra 1.4): Versand, Abruf und Quittierung der Verarbeitungsergebnisse.
    /// </summary>
    public abstract class GkvTransferMethodHandler : ExtraSvTransferMethodHandler
    {
        /// <summary>
        /// Betriebsnummer des GKV-Kommunikationsservers.
        /// </summary>
        public static readonly string ReceiverID = ExtraSvKonfig.GkvKomServerBn;

        /// <summary>
        /// Name des GKV-Kommunikationsservers.
        /// </summary>
        public static readonly string ReceiverName = ExtraSvKonfig.GkvKomServerName;

        private static readonly TransferMethodHandlerCapabilities _capabilities = new TransferMethodHandlerCapabilities
        {
            CanSendMultipleTransmissions = true,
            CanSendMixedTestAndLiveData = false,
            CanReceiveMultipleReponses = true,
            CanReceiveMixedTestAndLiveData = false,
            CanAcknowledgeMultipleResponses = true,
            CanAcknowledgeMixedTestAndLiveData = false,
        };

        protected GkvTransferMethodHandler(EveMain app, ISession session, EveUebertragungsVerfahren transferMethod)
            : base(app, session, transferMethod)
        {
        }

        /// <inheritdoc/>
        public override string KommunikationsserverBetriebsnummer => ReceiverID;

        /// <inheritdoc/>
        public override ITransferMethodHandlerCapabilities Capabilities => _capabilities;

        /// <summary>
        /// Erstellt den DataTransfer für die Datensendungen.
        /// </summary>
        protected abstract TransportRequestType CreateTransportRequest(IEnumerable<TransmissionInfo> transmissionInfos);

        /// <inheritdoc/>
        public override void Send(IEnumerable<EveDatenSendung> transmissions)
        {
            foreach (var group in transmissions.GroupBy(x => x.MeldeDaten.Mandant))
            {
                var transmissionInfos = group.Select(x =>
                {
                    var file = x.GetFile();
                    return new TransmissionInfo(x, file, file.GetReceiverName(Session));
                }).ToList();
                var absender = group.Key.Absender;

                var request = CreateTransportRequest(transmissionInfos);
                var requestPackages = (request.TransportBody.Items ?? new IExtraComponent[0]).OfType<PackageRequestType>().ToList();
                for (var i = 0; i < transmissionInfos.Count; i++)
                {
                    var helper = new ExtraInformationHelper(Session, transmissionInfos[i].Transmission);
                    if (i < requestPackages.Count)
                        helper.FillValuesForDataSupply(request, requestPackages[i]);
                    else
                        helper.FillValuesForDataSupply(request);
                }

                var requestData = ExtraStandard.ExtraUtilities.Serialize(request);
                var requestId = request.TransportHeader.RequestDetails.RequestID.Value;

                byte[] responseData;
                try
                {
                    responseData = Transfer(absender, ExtraSvKonfig.GetUriGkv(ExtraSvStep.SendMessage), requestData, null);
                }
                catch (System.Exception)
                {
                    foreach (var transmissionInfo in transmissionInfos)
                    {
                        transmissionInfo.Transmission.VersandStatus = EveVersandStatus.Fehlgeschlagen;
                        AddTransfer(ExtraSvStep.SendMessage, requestId, transmissionInfo.Transmission, requestData, new byte[0], false, EveUebertragungsArt.Versenden, true);
                        Session.Update(transmissionInfo.Transmission);
                    }
                    throw;
                }

                var response = ExtraStandard.ExtraUtilities.Deserialize<TransportResponseType>(responseData);
                var transportErrors = response.TransportHeader.GetFlags().Where(ExtraStandard.Extra14.ExtraUtilities.IsError).Select(x => x.AsExtraFlag()).ToList();
                var responsePackages = response.GetPackages().ToList();
                var errors = new List<ExtraFlag>(transportErrors);

                for (var i = 0; i < transmissionInfos.Count; i++)
                {
                    var transmission = transmissionInfos[i].Transmission;
                    var helper = new ExtraInformationHelper(Session, transmission);
                    var package = i < responsePackages.Count ? responsePackages[i] : null;

                    bool isSuccess;
                    if (package == null)
                    {
                        isSuccess = helper.SetStatus(EveExtraInformationStep.DataSupliyingSucceeded, response) && transportErrors.Count == 0;
                        if (isSuccess)
                            helper.FillValuesForDataSupply(response);
                    }
                    else
                    {
                        var packageErrors = package.PackageHeader.GetErrors().Select(x => x.AsExtraFlag()).ToList();
                        errors.AddRange(packageErrors);
                        isSuccess = helper.SetStatus(EveExtraInformationStep.DataSupliyingSucceeded, response, package) && transportErrors.Count == 0 && packageErrors.Count == 0;
                        if (isSuccess)
                            helper.FillValuesForDataSupply(response, package);
                    }

                    transmission.VersandStatus = isSuccess ? EveVersandStatus.Gesendet : EveVersandStatus.Fehlgeschlagen;
                    AddTransfer(ExtraSvStep.SendMessage, requestId, transmission, requestData, responseData, isSuccess, EveUebertragungsArt.Versenden, !isSuccess);
                    Session.Update(transmission);
                }

                if (errors.Count != 0)
                {
                    throw new ExtraProtocolException(errors);
                }
            }
        }

        /// <inheritdoc/>
        protected override Uri GetUri(ExtraSvStep step) => ExtraSvKonfig.GetUriGkv(step);

        /// <inheritdoc/>
        protected override IEnumerable<DataRequestInfo> CreateDataRequests(IReadOnlyCollection<TransmissionInfo> transmissionInfos)
            => new GkvMessageDataRequest(this).Create(transmissionInfos);

        /// <inheritdoc/>
        protected override DataRequestInfo CreateAcknowledge(IReadOnlyCollection<EveServerFeedback> package)
            => new GkvMessageDataAcknowledge(this).Create(package);

        /// <inheritdoc/>
        public override DataRequestResult Query(Mandant mandant, DataRequestType request)
        {
            var requestInfo = new GkvMessageDataRequest(this).Create(mandant, request);
            return Execute(requestInfo, ExtraSvStep.QueryResponse, true);
        }

        /// <inheritdoc/>
        public override DataRequestResult Query(Mandant mandant, ListOfDataRequestType requests)
        {
            var requestInfo = new GkvMessageDataRequest(this).Create(mandant, requests);
            return Execute(requestInfo, ExtraSvStep.QueryResponse, true);
        }
    }
}
