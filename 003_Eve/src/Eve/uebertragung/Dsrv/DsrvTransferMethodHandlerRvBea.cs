/*
 * Sends rvBEA and A1 reports over the DSRV data transfer and handles the responses that come back.
 * The constructor maps four procedure codes to processors, and the base handler later looks these
 * up. On the sending side, CreateRequestData checks that a batch holds a single procedure, picks
 * the eXTra data type from it, and hands the batch to DsrvMessageDataSupplyRvBea. On the receiving
 * side, all four procedure codes use the same ARVResponseHandler logic. That logic turns each
 * response package into server feedback plus the transmissions it produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Quanedex.Entities;
using Quanedex.RvBea;
using Quanedex.SocialInsurance.Germany.Messages.Pocos;

using Eve.DB;
using Eve.Uebertragung.Dsrv.Messages;
using Eve.Uebertragung.Extra14;
using Eve.Uebertragung.Gkv;

using ExtraStandard;
using ExtraStandard.DrvKomServer;
using ExtraStandard.Extra14;

using NHibernate;

namespace Eve.Uebertragung.Dsrv
{
    /// <summary>
    /// Sendet rvBEA-Meldungen via DataTransfer.
    /// </summary>
    public partial class DsrvTransferMethodHandlerRvBea : DsrvTransferMethodHandler
    {
        /// <summary>
        /// Fuellt eine neue Instanz von der Klasse <see cref="DsrvTransferMethodHandlerRvBea"/>.
        /// </summary>
        /// <param name="app">
        /// Die aktuelle <see cref="EveMain"/>-Instanz.
        /// </param>
        /// <param name="session">
        /// Die von der Datenschicht benutzte Nhibernate-<see cref="ISession"/>.
        /// </param>
        public DsrvTransferMethodHandlerRvBea(EveMain app, ISession session)
            : base(app, session)
        {
            // Both A1 variants and both rvBEA variants get their own entry, so a response for any
            // of these four codes reaches a processor in this class.
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.A1, ProcessA1S);
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.ErweiterungA1, ProcessA1A);
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.RvBEA, ProcessRVA);
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.RvbeaRueckmeldung, ProcessARV);
        }

        /// <inheritdoc/>
        protected override bool ShouldQueryFilterByResponseId => false;

        /// <inheritdoc/>
        protected override byte[] CreateRequestData(IReadOnlyCollection<TransmissionInfo> transmissionInfos)
        {
            // Every transmission in a batch must share one procedure code, because one request
            // carries only one data type. The code reads index 0 without a length check, so it
            // expects at least one transmission.
            var eveVerfahren = transmissionInfos.Select(x => x.Transmission.MeldeDaten.VerfahrensKuerzel).Distinct().ToArray();
            if (eveVerfahren.Length > 1)
            {
                throw new InvalidOperationException(
                    "Es wurde versucht, mehrere Verfahren mit dem gleichen Handler zu versenden.");
            }

            string extraDataType;
            // RvBEA and RvbeaRueckmeldung take their data type from the payload bytes, while both
            // A1 codes always map to ExtraDataType.A1. Any other code ends in an exception.
            switch (eveVerfahren[0]) {
                case EveMeldeDatenVerfahrensKuerzel.RvBEA:
                case EveMeldeDatenVerfahrensKuerzel.RvbeaRueckmeldung:
                    extraDataType = GetExtraDataTypeForRvBea(transmissionInfos.Select(x => x.File.Data));
                    break;
                case EveMeldeDatenVerfahrensKuerzel.A1:
                case EveMeldeDatenVerfahrensKuerzel.ErweiterungA1:
                    extraDataType = ExtraDataType.A1;
                    break;
                default:
                    throw new InvalidOperationException(
                        $"Dieser Handler unterstützt das angegebene Verfahren {eveVerfahren[0]} nicht.");
            }
                
            // The supply message gets the handler itself plus the data type chosen above, and it
            // builds the request bytes from the transmissions.
            return new DsrvMessageDataSupplyRvBea(this, extraDataType).Create(transmissionInfos);
        }

        /// <inheritdoc/>
        protected override Uri GetDsrvUri(ExtraSvMeldung.ExtraSvStep step, bool isTest)
        {
            return ExtraSvMeldung.ExtraSvKonfig.GetUriRvBea(step, isTest);
        }

        /// <inheritdoc />
        protected override DsrvMessageDataRequest CreateDataRequest()
        {
            // The request uses the rvBEA transport procedure and profile URI, and
            // CreateDataAcknowledge below uses the same pair.
            return new DsrvMessageDataRequest(this, ExtraTransportProcedure.RvBea, "http://www.extra-standard.de/profile/rvBEA/1.0");
        }

        /// <inheritdoc />
        protected override DsrvMessageDataAcknowledge CreateDataAcknowledge()
        {
            return new DsrvMessageDataAcknowledge(this, ExtraTransportProcedure.RvBea, "http://www.extra-standard.de/profile/rvBEA/1.0");
        }

        private static string GetExtraDataTypeForRvBea(IEnumerable<byte[]> meldeDatensaetze)
        {
            // Payload.GetInfo parses each report's bytes, so the data type depends on the content
            // of the reports, not on the procedure code.
            var verfahren = meldeDatensaetze.Select(x => Payload.GetInfo(x).Verfahren).Distinct().ToArray();
            if (verfahren.Length > 1)
            {
                throw new InvalidOperationException(
                    "Es wurde versucht, mehrere Verfahren mit dem gleichen Handler zu versenden.");
            }

            // Only Registrierung and Bescheinigung have a matching data type. Any other value
            // falls through to the exception below.
            switch (verfahren[0])
            {
                case Verfahren.Registrierung:
                    return ExtraStandard.ExtraDataType.Registrierung;
                case Verfahren.Bescheinigung:
                    return ExtraStandard.ExtraDataType.Bescheinigungen;
            }

            throw new InvalidOperationException(
                $"Dieser Handler unterstützt das angegebene rvBEA-Verfahren {verfahren[0]} nicht.");
        }

        #region Handlers for Datentypen

        private IEnumerable<ExtraQueryProcessingResult> ProcessARV(
            Mandant mandant,
            DataRequestResult queryResult,
            IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            // The rvBEA response code goes through exactly the same path as RVA.
            return ProcessRVA(mandant, queryResult, packages);
        }

        private IEnumerable<ExtraQueryProcessingResult> ProcessRVA(
            Mandant mandant,
            DataRequestResult queryResult,
            IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            ARVResponseHandler arv = new ARVResponseHandler(Session);
            // This builds one result per package. Select is deferred, so the packages are
            // processed only when the caller enumerates the sequence.
            return packages.Select(package =>
            {
                DateTime timeStamp = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.TimeStamp;
                string requestId = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
                string responseId = queryResult.Response.TransportHeader.ResponseDetails.ResponseID.Value;

                // The blob ids come from the request id. For example, request id "R7" gives
                // "Query/R7/request.xml", "Query/R7/query.xml" and "Query/R7/response.xml".
                string shortRequestBlobId = $"Query/{requestId}/request.xml";
                string shortQueryBlobId = $"Query/{requestId}/query.xml";
                string shortResponseBlobId = $"Query/{requestId}/response.xml";

                string ackRequestId = package.Package.PackageHeader.ResponseDetails.ResponseID.Value;

                // Errors in the package header decide which path runs. With no header errors the
                // file content is processed, otherwise only the error gets recorded.
                var errors = package.Package.PackageHeader.GetErrors().Select(x => x.AsExtraFlag()).ToList();
                bool success = errors.Count == 0;
                string message = TransferUtilities.GetMessage(errors);
                EveDatenSendung[] sendungen = null;
                // On this path the outcome of ProcessARV replaces both success and message. Its
                // error list is joined with blank lines, and the message is null when that list is
                // null.
                if (success)
                {
                    var result = arv.ProcessARV(package.File, mandant);
                    success = result.Erfolg;
                    message = result.Fehlermeldungen != null ? string.Join("\n\n", result.Fehlermeldungen) : null;
                    sendungen = result.Versandmeldungen.ToArray();
                }
                else
                {
                    // With header errors, the container name, sender and receiver are passed in so
                    // the error can still be recorded against the right transmissions.
                    var fileError = arv.ProcessARVFileError(
                        TransferUtilities.GetDataContainerName(package.Package),
                        package.Package.PackageHeader.Sender.SenderID.Value,
                        package.Package.PackageHeader.Receiver.ReceiverID.Value,
                        message,
                        mandant);

                    // The header error text is kept unless the file-error result supplies its own
                    // messages.
                    if (fileError.Fehlermeldungen != null)
                    {
                        message = string.Join("\n\n", fileError.Fehlermeldungen);
                    }

                    sendungen = fileError.Versandmeldungen.ToArray();
                }

                // ResponseId uses the transport response id and falls back to the package's own
                // response id when that is null.
                return new ExtraQueryProcessingResult()
                {
                   AckRequests = new[]
                   {
                       new EveServerFeedback()
                       {
                           // MessageType is always RvBEA, even for RvbeaRueckmeldung or A1
                           // packages, and IsAckRequired marks the feedback as needing
                           // acknowledgement.
                           RequestId = requestId,
                           ResponseId = responseId,
                           Mandant = mandant,
                           RequestBlobId = shortRequestBlobId,
                           ResponseBlobId = shortResponseBlobId,
                           QueryBlobId = shortQueryBlobId,
                           Acknowledgements = new HashSet<EveServerAcknowledgement>(EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                           Timestamp = timeStamp,
                           MessageType = EveMeldeDatenVerfahrensKuerzel.RvBEA,
                           TrackingId = ackRequestId,
                           IsAckRequired = true,
                           Success = success,
                           ErrorMessage = message
                       }
                   },
                   Transfers = sendungen,
                   ResponseId = responseId ?? ackRequestId,
                   Flags = package.GetFlags().ToList()
                };
             });
        }

        #endregion
    }
}
