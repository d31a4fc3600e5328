/*
 * Builds eXTra 1.4 data-request transport messages addressed to the DSRV receiver, querying by
 * response ID and procedure code for earlier transmissions. The list-based Create turns
 * transmissions into one DataRequest query (CreateQuery), serializes it and passes it to the
 * byte-based Create. That overload validates the query, wraps it in a transport envelope
 * (CreateFile), then serializes and validates the envelope as well. The handler and the procedure
 * and profile given at construction are shared by every message built, and each transmission's
 * ExtraInformationHelper is handed the finished transport request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanedex.Common;
using Quanedex.Entities;
using ExtraStandard;
using ExtraStandard.Extra14;
using ExtraStandard.DrvKomServer.Validation.Extra14;
using ExtraStandard.Validation;
using Eve.Uebertragung.Gkv;

namespace Eve.Uebertragung.Dsrv.Messages
{
    public class DsrvMessageDataRequest : IDsrvMessage
    {
        /// <summary>
        /// Supplies the session for ExtraInformationHelper and is passed on to
        /// DsrvUtilities.SetTransferDataElement when the envelope is built.
        /// </summary>
        public DsrvTransferMethodHandler Handler { get; }

        /// <summary>
        /// Copied into RequestDetails.Procedure of every transport request, while _profile becomes
        /// its profile attribute.
        /// </summary>
        private readonly string _procedure;
        private readonly string _profile;

        public DsrvMessageDataRequest(DsrvTransferMethodHandler handler, string procedure, string profile)
        {
            Handler = handler;
            _procedure = procedure;
            _profile = profile;
        }

        /// <summary>
        /// Each call yields a new RequestID (GUID) and a local-time stamp, so two envelopes for the
        /// same query still differ.
        /// </summary>
        TransportRequestType CreateFile(AbsenderOnlineversand absender, DataRequestType query)
        {
            // The configuration switch chooses between the Receive test indicator and NoTest.
            string testIndicator = DConfiguration.SysSendExtraTestMessage ? ExtraTestIndicator.Receive : ExtraTestIndicator.NoTest;
            var req = new TransportRequestType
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
                        TimeStamp = System.DateTime.Now,
                        TimeStampSpecified = true,
                        Application = new ApplicationType
                        {
                            Product = new TextType
                            {
                                Value = ExtraSvMeldung.ExtraSvKonfig.Product
                            },
                            Manufacturer = ExtraSvMeldung.ExtraSvKonfig.Manufacturer
                        },
                        Scenario = ExtraScenario.RequestWithResponse,
                        Procedure = _procedure,
                        DataType = ExtraDataType.DataRequest
                    }
                },
                TransportBody = new TransportRequestBodyType()
            };

            // TransportBody is created empty above and is handed, together with the query, to
            // SetTransferDataElement.
            DsrvUtilities.SetTransferDataElement(absender, Handler, req, query);

            return req;
        }

        /// <summary>
        /// Reduces the transmissions to one query per procedure code and accepts the result only if
        /// exactly one procedure remains; an empty input yields no query and also ends in the
        /// exception below.
        /// </summary>
        DataRequestType CreateQuery(IEnumerable<TransmissionInfo> transmissionInfos, bool filterByResponseId)
        {
            var infosByProcedure = transmissionInfos.Select(x =>
            {
                var helper = new ExtraInformationHelper(Handler.Session, x.Transmission);
                var sendInfos = helper.GetInformationsForStep(EveExtraInformationStep.DataSupliyingSucceeded).OrderByDescending(y => y.SendTimestamp).ToList();
                // long.Parse throws if a stored response ID is not numeric.
                return new { x.Transmission.GetFile().Verfahren, ResponseIds = sendInfos.Select(y => long.Parse(y.SendMessageTransferResponseId)).ToList() };
            }).GroupBy(x => x.Verfahren).ToList();

            var extraDataRequests = new List<DataRequestType>();

            foreach (var procedureInfo in infosByProcedure)
            {
                var procedure = procedureInfo.Key;
                // Min needs at least one successful send in the group and throws otherwise.
                // Example: IDs [42, 17] and [30] for one procedure give 17, so the filter below
                // reads ResponseID eq 17.
                var responseid = procedureInfo.SelectMany(x => x.ResponseIds).Min();

                var dataRequestArguments = new List<DataRequestArgumentType>();

                if (filterByResponseId)
                {
                    dataRequestArguments.Add(new DataRequestArgumentType()
                    {
                        property = ExtraPropertyName.ResponseID,
                        type = ExtraStandard.Extra14.XSDPrefixedTypeCodes1.ResponseId,
                        ItemsElementName = new[] { ExtraStandard.Extra14.ItemsChoiceType4.eq },
                        Items = new object[]
                        {
                            new OperandType{Value = responseid.ToString()}
                        }
                    });
                }

                dataRequestArguments.AddRange(ExtraDataRequestArgumentFactory.Verfahrenskuerzel(procedure, DsrvTransferMethodHandler.ReceiverID));

                // Reached with an empty list only when filtering is off and no procedure-code
                // arguments were produced; the fallback ResponseID greater 0 keeps the query from
                // being empty.
                if (dataRequestArguments.Count == 0)
                {
                    dataRequestArguments.Add(new DataRequestArgumentType()
                    {
                        //Wert darf auch Null sein, aber  muss vorhanden sein
                        property = ExtraPropertyName.ResponseID,
                        type = ExtraStandard.Extra14.XSDPrefixedTypeCodes1.ResponseId,
                        ItemsElementName = new[] { ExtraStandard.Extra14.ItemsChoiceType4.greater },
                        Items = new object[]
                        {
                            new OperandType{Value = "0"}
                        }
                    });
                }

                //Create DataRequest
                var dataRequest = new DataRequestType()
                {
                    version = DataRequestTypeVersion.Item3,
                    Query = dataRequestArguments.ToArray()
                };

                extraDataRequests.Add(dataRequest);
            }

            // Two different Verfahren values give two requests and the exception, since one
            // transport carries a single query.
            if (extraDataRequests.Count == 1)
            {
                return extraDataRequests.Single();
            }
            throw new NotSupportedException("Die DSRV unterstützt keine mehrere Abfragen in einem Request.");
        }

        public Extra14.DataRequestInfo Create(Mandant mandant, DataRequestType request)
        {
            // Serializes first so the validator in the overload below checks the exact bytes that
            // are later stored.
            byte[] queryData = ExtraStandard.ExtraUtilities.Serialize(request);
            return Create(mandant, queryData, request);
        }

        /// <summary>
        /// Validation order matters: the query is checked as GetProcessingResultQuery before the
        /// envelope exists, and the envelope is checked as GetProcessingResult only after
        /// serialization, so either failure stops before a DataRequestInfo is returned.
        /// </summary>
        public Extra14.DataRequestInfo Create(Mandant mandant, byte[] queryData, DataRequestType query)
        {
            //Validate Query
            (new DrvExtraValidator(ExtraMessageType.GetProcessingResultQuery, ExtraTransportDirection.Request, false)).Validate(queryData);

            //Create Transport
            var dataRequest = CreateFile(mandant.Absender, query);
            byte[] openRequestData = ExtraStandard.ExtraUtilities.Serialize(dataRequest);

            (new DrvExtraValidator(ExtraMessageType.GetProcessingResult, ExtraTransportDirection.Request, false)).Validate(openRequestData);
            // Keeps both serialized forms next to the object so callers need not serialize again.
            return new Extra14.DataRequestInfo(mandant, dataRequest, openRequestData, queryData);
        }

        public Extra14.DataRequestInfo Create(IEnumerable<TransmissionInfo> transmissionInfos, bool filterByResponseId)
        {
            var transmissionInfosList = transmissionInfos as IList<TransmissionInfo> ?? transmissionInfos.ToList(); //ToList um mehrfache Enumerierung zu verhindern
            // The mandant is taken from the first transmission only, and First throws on an empty
            // input before CreateQuery runs.
            var mandant = transmissionInfosList.First().Transmission.MeldeDaten.Mandant;

            var query = CreateQuery(transmissionInfosList, filterByResponseId);

            byte[] queryData = ExtraStandard.ExtraUtilities.Serialize(query);
            var file = this.Create(mandant, queryData, query);

            var transportRequest = file.Request;

            // Runs only after validation succeeded, so helpers are updated only for a request that
            // passed both checks; every transmission receives the same transport request.
            foreach (var transmissionInfo in transmissionInfosList)
            {
                var helper = new ExtraInformationHelper(Handler.Session, transmissionInfo.Transmission);
                helper.FillValuesForDataRequest(transportRequest);
            }

            return file;
        }
    }
}
