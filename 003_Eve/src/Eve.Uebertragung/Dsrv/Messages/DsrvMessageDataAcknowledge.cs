/*
 * Builds a request that confirms receipt of earlier server responses, identified by their tracking
 * IDs. Create checks that all feedback entries belong to one client and builds a
 * confirmation-of-receipt query from them with CreateQuery. It serializes and validates that
 * query, then wraps it in a version 1.4 transport request with CreateFile and serializes and
 * validates that request as well. The client, the request object and both byte forms are returned
 * together. Within this class the handler is used only when the transfer data element is set on
 * the request.
 */
using System.Collections.Generic;
using System.Linq;
using Quanedex.Common;
using Quanedex.Entities;
using ExtraStandard;
using ExtraStandard.DrvKomServer.Validation.Extra14;
using ExtraStandard.Extra14;
using ExtraStandard.Validation;

namespace Eve.Uebertragung.Dsrv.Messages
{
    public class DsrvMessageDataAcknowledge : IDsrvMessage
    {
        /// <summary>
        /// Handed to DsrvUtilities.SetTransferDataElement each time a transport request is built.
        /// </summary>
        public DsrvTransferMethodHandler Handler { get; }

        /// <summary>
        /// Written into the Procedure of every request this instance builds, together with the
        /// profile below.
        /// </summary>
        private readonly string _procedure;
        private readonly string _profile;

        public DsrvMessageDataAcknowledge(DsrvTransferMethodHandler handler, string procedure, string profile)
        {
            _procedure = procedure;
            _profile = profile;
            Handler = handler;
        }

        /// <summary>
        /// Fills the header from the sender's Betriebsnummer, the static receiver ID and the
        /// configured product and manufacturer. Each call gets a new GUID as RequestID and local
        /// time as TimeStamp, so repeated calls with the same input give different requests.
        /// </summary>
        private TransportRequestType CreateFile(AbsenderOnlineversand absender, ConfirmationOfReceiptType query, byte[] queryData)
        {
            // The global configuration flag decides whether the request is marked as a test
            // message (Accept) or a real one (NoTest).
            string testIndicator = DConfiguration.SysSendExtraTestMessage ? ExtraTestIndicator.Accept : ExtraTestIndicator.NoTest;
            var request = new TransportRequestType
            {
                version = SupportedVersionsType.Item14,
                profile = _profile,
                TransportHeader = new TransportRequestHeaderType
                {
                    TestIndicator = testIndicator,
                    Sender = new SenderType
                    {
                        SenderID = new ClassifiableIDType { Value = absender.Betriebsnummer }
                    },
                    Receiver = new ReceiverType
                    {
                        ReceiverID = new ClassifiableIDType { Value = DsrvTransferMethodHandler.ReceiverID }
                    },
                    RequestDetails = new RequestDetailsType
                    {
                        RequestID = new ClassifiableIDType { Value = System.Guid.NewGuid().ToString() },
                        Application = new ApplicationType
                        {
                            Product = new TextType
                            {
                                Value = ExtraSvMeldung.ExtraSvKonfig.Product
                            },
                            Manufacturer = ExtraSvMeldung.ExtraSvKonfig.Manufacturer
                        },
                        TimeStamp = System.DateTime.Now,
                        TimeStampSpecified = true,
                        Procedure = _procedure,
                        DataType = ExtraDataType.ConfirmationOfReceipt,
                        Scenario = ExtraScenario.RequestWithAcknowledgement
                    }
                },
                TransportBody = new TransportRequestBodyType()
            };

            // TransportBody is created empty above, and the query is passed with the sender,
            // handler and finished header to DsrvUtilities.SetTransferDataElement.
            DsrvUtilities.SetTransferDataElement(absender, Handler, request, query);

            return request;
        }

        /// <summary>
        /// Produces one PropertySet value per feedback entry, holding its TrackingId in enumeration
        /// order. Duplicate IDs are kept, and an empty input gives an empty value array.
        /// </summary>
        ConfirmationOfReceiptType CreateQuery(IEnumerable<EveServerFeedback> ackRequests)
        {
            return new ConfirmationOfReceiptType
            {
                //Response muss auch bekannt gemacht werden da eine leere Response-Liste nicht übergeben wird
                PropertySet = new PropertySetType
                {
                    name = ExtraPropertySetName.ResponseID,
                    type = XSDPrefixedTypeCodes1.ResponseId,
                    Value = ackRequests.Select(x => new ValueType{Value = x.TrackingId}).ToArray()
                }
            };
        }

        /// <summary>
        /// Throws TransferProtocolException when the entries carry more than one Mandant, as
        /// Distinct compares them. An empty collection passes that check, because its count is 0,
        /// but First then throws InvalidOperationException.
        /// </summary>
        public Extra14.DataRequestInfo Create(IReadOnlyCollection<EveServerFeedback> ackRequests)
        {
            var mandanten = ackRequests.Select(x => x.Mandant).Distinct().Count();
            if (mandanten > 1)
            {
                throw new TransferProtocolException("Es dürfen nur Daten für einen Mandanten auf einmal versandt werden.");
            }

            var mandant = ackRequests.First().Mandant;

            //Create Query
            var ackRequestsQuery = CreateQuery(ackRequests);
            // The bare query is serialized and validated against the query message type before it
            // is wrapped. The full transport is validated later against a different message type.
            byte[] ackRequestsQueryData = ExtraStandard.ExtraUtilities.Serialize(ackRequestsQuery);
            (new DrvExtraValidator(ExtraMessageType.AcknowledgeProcessingResultQuery, ExtraTransportDirection.Request, false)).Validate(ackRequestsQueryData);
            //Create Transport
            var ackRequestFile = CreateFile(mandant.Absender, ackRequestsQuery, ackRequestsQueryData);
            byte[] requestData = ExtraStandard.ExtraUtilities.Serialize(ackRequestFile);
            (new DrvExtraValidator(ExtraMessageType.AcknowledgeProcessingResult, ExtraTransportDirection.Request, false)).Validate(requestData);

            // Returns the client, the request object, the transport bytes and the query bytes, in
            // that order.
            return new Extra14.DataRequestInfo(mandant, ackRequestFile, requestData, ackRequestsQueryData);
        }
    }
}
