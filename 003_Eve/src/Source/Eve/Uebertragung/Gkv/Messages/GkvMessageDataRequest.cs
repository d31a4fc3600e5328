/*
 * Builds eXTra transport requests that ask the GKV communication server for response data. Create
 * over transmissions derives one data request per distinct receiver and procedure pair through
 * CreateQueries. It serializes each request and passes it to the byte overload of Create. That
 * overload validates the query, wraps it in a transport envelope through CreateFile and validates
 * the serialized envelope. CreateFile runs the query through Encrypt only when the configuration
 * flag for HTTP transfer is set. Each finished request is then handed to an ExtraInformationHelper
 * once for every transmission before it is yielded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quanedex.Entities;
using Quanedex.Common.OSTC;

using ExtraStandard;

using Eve.Crypt;
using Eve.Uebertragung.Extra14;

using E = ExtraStandard.Extra14;
using Eve.MeldeDaten;

namespace Eve.Uebertragung.Gkv.Messages
{
    /// <summary>
    /// Keeps no state besides the handler, so one instance can build any number of requests.
    /// </summary>
    public class GkvMessageDataRequest
    {

        #region Properties

        /// <summary>
        /// Its Session feeds both the certificate store in Encrypt and the ExtraInformationHelper;
        /// the receiver ID and name come from static members of the handler type.
        /// </summary>
        public GkvTransferMethodHandler Handler
        {
            get;
        }

        #endregion

        #region Constructor / Destructor

        public GkvMessageDataRequest(GkvTransferMethodHandler handler)
        {
            this.Handler = handler;
        }

        #endregion

        #region Encryption methods

        /// <summary>
        /// Looks up the receiver certificate by the target Betriebsnummer and the sender
        /// certificate by the sender's Betriebsnummer, then encrypts with both; a missing receiver
        /// certificate throws InvalidOperationException before any encryption happens.
        /// </summary>
        private byte[] Encrypt(AbsenderOnlineversand absender, byte[] data, string targetId)
        {
            var certStore = new OstcCertStore(this.Handler.Session, absender);

            var targetAgency = certStore.GetCertificate(ReceiverId.FromBnr(targetId));
            if (targetAgency == null)
            {
                throw new InvalidOperationException(string.Format("Für den Empfänger {0} ist kein Zertifikat hinterlegt. Ist die Liste der Annahmestellen-Zertifikate aktuell?", targetId));
            }

            var senderAgency = certStore.GetCertificate(SenderId.FromBnr(absender.Betriebsnummer));
            // The returned bytes replace the plain query in the transport body, and their length
            // becomes the encryption step's output size.
            var output = CryptSv.EncryptMessage(data, targetAgency, senderAgency);

            return output;
        }

        #endregion

        #region Create methods

        /// <summary>
        /// Builds the transport envelope around an already serialized query; the sender comes from
        /// the Absender, the receiver is always the handler's fixed receiver.
        /// </summary>
        private E.TransportRequestType CreateFile(Quanedex.Entities.AbsenderOnlineversand absender, byte[] query)
        {
            // Process is set when SysSendExtraTestMessage is on, otherwise NoTest.
            var testMerker = Quanedex.Common.DConfiguration.SysSendExtraTestMessage ? ExtraTestIndicator.Process : ExtraTestIndicator.NoTest;
            // Kept in a local, like the encryption step below, so the encryption branch at the end
            // can swap in the encrypted bytes after the envelope is built.
            var dataComponent = new E.Base64CharSequenceType() { Value = query };

            // Ordered "2", after the compression step "1"; it starts as "None" with equal sizes,
            // so a 512-byte query gives InputData and OutputData both "512".
            var encryption = new E.EncryptionType
            {
                order = "2",
                Algorithm = new E.EncryptionAlgorithmType { id = ExtraEncryption.None },
                InputData = new E.DataType { bytes = query.Length.ToString() },
                OutputData = new E.DataType { bytes = query.Length.ToString() }
            };

            var transportFile = new E.TransportRequestType
            {
                version = E.SupportedVersionsType.Item14,
                profile = ExtraStandard.GkvKomServer.ExtraProfile.DeuevGkv14,

                TransportHeader = new E.TransportRequestHeaderType()
                {
                    TestIndicator = testMerker,

                    Sender = new E.SenderType()
                    {
                        SenderID = new E.ClassifiableIDType { Value = absender.Betriebsnummer },
                        Name = new E.TextType { Value = absender.Name1 }
                    },
                    Receiver = new E.ReceiverType()
                    {
                        ReceiverID = new E.ClassifiableIDType { Value = GkvTransferMethodHandler.ReceiverID },
                        Name = new E.TextType { Value = GkvTransferMethodHandler.ReceiverName },
                    },
                    
                    RequestDetails = new E.RequestDetailsType()
                    {
                        RequestID = new E.ClassifiableIDType { Value = System.Guid.NewGuid().ToString() },
                        TimeStamp = DateTime.Now,
                        TimeStampSpecified = true,

                        Application = new E.ApplicationType()
                        {
                            Product = new E.TextType { Value = ExtraSvMeldung.ExtraSvKonfig.Product },
                            Manufacturer = ExtraSvMeldung.ExtraSvKonfig.Manufacturer,
                            // Version entfällt ab Extra V1.5 (GKV)
                        },

                        Procedure = ExtraTransportProcedure.DeliveryServer,
                        DataType = ExtraStandard.GkvKomServer.ExtraDataType.Anfrage,
                        Scenario = ExtraScenario.RequestWithResponse
                    }
                },

                TransportPlugIns = new E.AnyPlugInContainerType
                {
                    Any = new[]
                    {                        
                        (object)new E.ContactsType
                        {
                            version = E.ContactsTypeVersion.Item10,
                            versionSpecified = true,
                            
                            SenderContact = new E.ContactType[]
                            {
                                new E.ContactType
                                {
                                    Endpoint = new E.EndpointType[]
                                    {
                                        new E.EndpointType
                                        {
                                            type = E.EndpointTypeType.Email,
                                            Value = absender.Email
                                        }
                                    }
                                },
                            }
                        },

                        new E.DataTransformsType
                        {
                            Compression = new E.CompressionType[]
                            {
                                new E.CompressionType
                                {
                                    order = "1",
                                    Algorithm = new E.CompressionAlgorithmType { id = ExtraCompression.None }
                                }
                            },

                            Encryption = new[] {
                                 encryption
                            }
                        }
                    }
                },

                TransportBody = new E.TransportRequestBodyType
                {
                    Items = new object[] { new E.DataType1
                    {
                       Item = dataComponent
                    }},
                }
            };

            // With the flag set, the query is PKCS#7-encrypted and the algorithm, output size and
            // body are updated in place; a 512-byte query producing 1400 encrypted bytes ends with
            // input "512" and output "1400".
            if (Quanedex.Common.DConfiguration.OluempUseHttpInsteadOfHttps)
            {
                var encoded = this.Encrypt(absender, query, GkvTransferMethodHandler.ReceiverID);
                encryption.Algorithm.id = ExtraEncryption.Pkcs7;
                encryption.OutputData.bytes = encoded.Length.ToString();

                dataComponent.Value = encoded;
            }

            return transportFile;
        }

        /// <summary>
        /// Yields one data request per distinct receiver and procedure pair; it runs lazily, so
        /// nothing is computed until the result is enumerated.
        /// </summary>
        private IEnumerable<E.DataRequestType> CreateQueries(IEnumerable<TransmissionInfo> transmissionInfos)
        {
            // Anonymous types compare by value, so Distinct merges duplicates: two files to the
            // same receiver that share a procedure produce a single query.
            var recipientProcedureInfos = transmissionInfos
                .SelectMany(x => TransferUtilities.GetResponsePackageProcedures(x.File).Select(proc => new { ReceiverId = x.File.EmpfaengerBetriebsnummer, Procedure = proc }))
                .Distinct();
            foreach (var rpInfo in recipientProcedureInfos)
            {
                // Both arguments use an "eq" operator, so the request matches only that exact
                // receiver and procedure.
                var query = new E.DataRequestType()
                {
                    version = E.DataRequestTypeVersion.Item30,

                    Query = new E.DataRequestArgumentType[]
                    {
                        new E.DataRequestArgumentType // Empfänger
                        {
                            property = ExtraPropertyName.ReceiverID,
                            type = E.XSDPrefixedTypeCodes1.@string,
                            ItemsElementName = new E.ItemsChoiceType4[] { E.ItemsChoiceType4.eq },
                            Items = new object[] { new E.OperandType() { Value = rpInfo.ReceiverId } }
                        },

                        new E.DataRequestArgumentType // Verfahren
                        {
                            property = ExtraPropertyName.Procedure,
                            type = E.XSDPrefixedTypeCodes1.@string,
                            ItemsElementName = new E.ItemsChoiceType4[] { E.ItemsChoiceType4.eq },
                            Items = new object[] { new E.OperandType() { Value = rpInfo.Procedure } }
                        }
                    }
                };
                yield return query;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Serializes the list of requests and continues with the byte overload.
        /// </summary>
        public DataRequestInfo Create(Mandant mandant, E.ListOfDataRequestType requests)
        {
            var ser = ExtraUtilities.Serialize(requests);
            return this.Create(mandant, ser);
        }

        /// <summary>
        /// Serializes the single request and continues with the byte overload.
        /// </summary>
        public DataRequestInfo Create(Mandant mandant, E.DataRequestType request)
        {
            var ser = ExtraUtilities.Serialize(request);
            return this.Create(mandant, ser);
        }

        /// <summary>
        /// Validates the query as a data-transfer request before wrapping it, so an invalid query
        /// never reaches CreateFile; the result carries the envelope object, its serialized bytes
        /// and the original query bytes.
        /// </summary>
        public DataRequestInfo Create(Mandant mandant, byte[] queryData)
        {
            var queryValidator = new ExtraStandard.GkvKomServer.Validation.Extra14.GkvExtraValidator(
                ExtraStandard.Validation.ExtraMessageType.DataTransfer,
                ExtraStandard.Validation.ExtraTransportDirection.Request,
                false);
            queryValidator.Validate(queryData);

            var request = this.CreateFile(mandant.Absender, queryData);

            var requestSer = ExtraUtilities.Serialize(request);

            var requestValidator = new ExtraStandard.GkvKomServer.Validation.Extra14.GkvExtraValidator(
                ExtraStandard.Validation.ExtraMessageType.Transport,
                ExtraStandard.Validation.ExtraTransportDirection.Request,
                false);
            // The envelope is validated as a transport request only after serialization, so the
            // bytes returned are the bytes that were checked.
            requestValidator.Validate(requestSer);

            return new DataRequestInfo(mandant, request, requestSer, queryData);
        }

        /// <summary>
        /// This is an iterator, so the single-Mandant check and all request building run only when
        /// the caller enumerates; an empty collection passes the check and then fails at First.
        /// </summary>
        public IEnumerable<DataRequestInfo> Create(IReadOnlyCollection<TransmissionInfo> transmissionInfos)
        {
            // Distinct on the Mandant values lets repeated entries for the same Mandant pass; two
            // different Mandanten throw TransferProtocolException.
            if (transmissionInfos.Select(x => x.Mandant).Distinct().Count() > 1)
            {
                throw new TransferProtocolException("Es dürfen nur Daten für einen Mandanten auf einmal versandt werden.");
            }

            var mandant = transmissionInfos.First().Mandant;

            var requestInfos = this.CreateQueries(transmissionInfos);

            foreach (var queryFile in requestInfos)
            {
                var xml = ExtraUtilities.Serialize(queryFile);
                var dri = this.Create(mandant, xml);

                var request = dri.Request;
                // Every transmission gets its own helper for every request, so three transmissions
                // and two queries give six FillValuesForDataRequest calls on the shared request
                // objects.
                foreach (var transmissionInfo in transmissionInfos)
                {
                    var eih = new ExtraInformationHelper(this.Handler.Session, transmissionInfo.Transmission);
                    eih.FillValuesForDataRequest(request);
                }

                yield return dri;
            }
        }

        #endregion
    }
}
