/*
 * Builds the outgoing acknowledgement (Quittung) request that confirms received packages to the
 * GKV receiver. Create checks that all feedback entries belong to one Mandant and turns their
 * tracking ids into a ConfirmationOfReceipt query. It serializes and validates that query, wraps
 * the serialized bytes in a transport request via CreateFile, and validates the container too.
 * CreateFile fills the sender data from the Mandant's Absender. Only when
 * DConfiguration.OluempUseHttpInsteadOfHttps is set does it replace the body with PKCS7 output
 * from Encrypt, which needs the receiver's and the sender's certificates from an OstcCertStore.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Quanedex.Common;
using Quanedex.Common.OSTC;
using Quanedex.Entities;
using ExtraStandard;
using ExtraStandard.Extra14;
using ExtraStandard.GkvKomServer;
using ExtraStandard.GkvKomServer.Validation.Extra14;
using ExtraStandard.Validation;
using NHibernate.Linq;
using Eve.Crypt;
using System;
using Eve.DB;
using Eve.Uebertragung.ExtraSvMeldung;
using Eve.Uebertragung.Extra14;

namespace Eve.Uebertragung.Gkv.Messages
{
    /// <summary>
    /// Handler supplies the database session that the certificate store reads from.
    /// </summary>
    public class GkvMessageDataAcknowledge
    {
        public GkvTransferMethodHandler Handler { get; }

        public GkvMessageDataAcknowledge(GkvTransferMethodHandler handler)
        {
            Handler = handler;
        }

        /// <summary>
        /// Encrypts for the receiver whose Betriebsnummer is targetId and uses the sender's
        /// certificate, looked up by the Absender's Betriebsnummer, as signature certificate;
        /// throws InvalidOperationException when no receiver certificate is stored.
        /// </summary>
        private byte[] Encrypt(AbsenderOnlineversand absender, byte[] data, string targetId)
        {
            var certStore = new OstcCertStore(Handler.Session, absender);
            var receiverCert = certStore.GetCertificate(ReceiverId.FromBnr(targetId));
            if (receiverCert == null)
                throw new InvalidOperationException($"Für den Empfänger {targetId} ist kein Zertifikat hinterlegt. Ist die Liste der Annahmestellen-Zertifikate aktuell?");
            var signatureCert = certStore.GetCertificate(SenderId.FromBnr(absender.Betriebsnummer));
            return CryptSv.EncryptMessage(data, receiverCert, signatureCert);
        }
        /// <summary>
        /// The test indicator is fixed to NoTest, and each call sets a new GUID request id and a
        /// local DateTime.Now timestamp.
        /// </summary>
        private TransportRequestType CreateFile(AbsenderOnlineversand absender, byte[] query)
        {
            string testIndicator = ExtraTestIndicator.NoTest;

            var queryData = new Base64CharSequenceType { Value = query };
            // Kept in a local so the encryption branch below can change the algorithm and output
            // size after the object is placed in the request; without encryption both sizes equal
            // the query length.
            var outputEncryption = new EncryptionType
            {
                order = "2",
                Algorithm = new EncryptionAlgorithmType { id = ExtraEncryption.None },
                InputData = new ExtraStandard.Extra14.DataType { bytes = query.Length.ToString() },
                OutputData = new ExtraStandard.Extra14.DataType { bytes = query.Length.ToString() }
            };

            var request = new TransportRequestType
            {
                version = SupportedVersionsType.Item14,
                profile = ExtraProfile.DeuevGkv14,
                TransportHeader = new TransportRequestHeaderType
                {
                    TestIndicator = testIndicator,
                    Sender = new SenderType
                    {
                        SenderID = new ClassifiableIDType { Value = absender.Betriebsnummer },
                        Name = new TextType { Value = absender.Name1 }
                    },
                    Receiver = new ReceiverType
                    {
                        ReceiverID = new ClassifiableIDType { Value = GkvTransferMethodHandler.ReceiverID },
                        Name = new TextType { Value = GkvTransferMethodHandler.ReceiverName },
                    },
                    RequestDetails = new RequestDetailsType
                    {
                        RequestID = new ClassifiableIDType { Value = Guid.NewGuid().ToString() },
                        Application = new ApplicationType
                        {
                            Product = new TextType { Value = ExtraSvKonfig.Product },
                            Manufacturer = ExtraSvKonfig.Manufacturer
                        },
                        TimeStamp = DateTime.Now,
                        TimeStampSpecified = true,
                        Procedure = ExtraTransportProcedure.DeliveryServer,
                        DataType = ExtraStandard.GkvKomServer.ExtraDataType.Quittung,
                        Scenario = ExtraScenario.RequestWithAcknowledgement
                    }
                },
                TransportPlugIns = new AnyPlugInContainerType
                {
                    Any = new object[]
                    {
                        new ContactsType
                        {
                            // The sender's e-mail address is the single contact endpoint in the
                            // container.
                            version = ContactsTypeVersion.Empty,
                            versionSpecified = true,
                            SenderContact = new[]
                            {
                                new ContactType
                                {
                                    Endpoint = new[]
                                    {
                                        new EndpointType {type = EndpointTypeType.Email, Value = absender.Email}
                                    }
                                }
                            }
                        },
                        new DataTransformsType
                        {
                            Compression = new[]
                            {
                                new CompressionType
                                {
                                    // Compression (order 1, none) comes before encryption (order
                                    // 2) in the declared transform order.
                                    order = "1",
                                    Algorithm = new CompressionAlgorithmType {id = ExtraCompression.None},
                                }
                            },
                            Encryption = new[] { outputEncryption }
                        }
                    }
                },
                TransportBody = new TransportRequestBodyType
                {
                    Items = new object[] { new DataType1 { Item = queryData } }
                }
            };

            // Changes objects the request already references; for example, a 1200-byte query
            // encrypted to 2400 bytes keeps InputData "1200" but gets OutputData "2400".
            if (DConfiguration.OluempUseHttpInsteadOfHttps)
            {
                var encryptedData = Encrypt(absender, query, GkvTransferMethodHandler.ReceiverID);
                outputEncryption.Algorithm.id = ExtraEncryption.Pkcs7;
                outputEncryption.OutputData.bytes = encryptedData.Length.ToString();
                queryData.Value = encryptedData;
            }
            return request;
        }
        /// <summary>
        /// Collects tracking ids in input order, skipping null or whitespace ones; duplicates are
        /// kept.
        /// </summary>
        private ConfirmationOfReceiptType CreateQuery(AbsenderOnlineversand absender, IEnumerable<EveServerFeedback> ackRequests)
        {
            var propertyList = new List<ExtraStandard.Extra14.ValueType>();
            foreach (var request in ackRequests.Where(x => !string.IsNullOrWhiteSpace(x.TrackingId)).Select(x => x.TrackingId))
            {
                propertyList.Add(new ExtraStandard.Extra14.ValueType { Value = request });
            }

            // The ids are listed under the ResponseID property set of a version-3
            // ConfirmationOfReceipt.
            return new ConfirmationOfReceiptType
            {
                version = ConfirmationOfReceiptTypeVersion.Item3,
                PropertySet = new PropertySetType
                {
                    name = ExtraPropertySetName.ResponseID,
                    Value = propertyList.ToArray()
                }
            };
        }

        /// <summary>
        /// ackRequests must not be empty: an empty collection passes the Mandant check with a count
        /// of 0, and First then throws InvalidOperationException.
        /// </summary>
        public DataRequestInfo Create(IReadOnlyCollection<EveServerFeedback> ackRequests)
        {
            // Distinct relies on Mandant's equality; entries for two different Mandanten raise
            // TransferProtocolException.
            if (ackRequests.Select(x => x.Mandant).Distinct().Count() > 1)
            {
                throw new TransferProtocolException("Es dürfen nur Daten für einen Mandanten auf einmal versandt werden.");
            }
            var mandant = ackRequests.Select(x => x.Mandant).First();

            var req = CreateQuery(mandant.Absender, ackRequests);

            var serializedQuery = ExtraStandard.ExtraUtilities.Serialize(req);

            // The query is validated as a Quittung request before it is wrapped, so an invalid
            // query fails before any container is built or anything is encrypted.
            GkvExtraValidator validator = new GkvExtraValidator(ExtraMessageType.Quittung, ExtraTransportDirection.Request);
            validator.Validate(serializedQuery);

            var request = CreateFile(mandant.Absender, serializedQuery);

            var serialized = ExtraStandard.ExtraUtilities.Serialize(request);

            // The container is validated after any encryption, on the exact bytes that are
            // returned.
            var secondaryValidator = new GkvExtraValidator(ExtraMessageType.DeliveryContainer, ExtraTransportDirection.Request);
            secondaryValidator.Validate(serialized);

            // Returns the request object together with both serializations: the full container and
            // the inner query.
            return new DataRequestInfo(mandant, request, serialized, serializedQuery);
        }
    }
}
