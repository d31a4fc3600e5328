/*
 * Builds a single eXTra transport request that delivers data files to the GKV communication
 * server, one encrypted package per transmission. Create rejects input that spans more than one
 * Mandant and takes the sender from the first item. CreateFile builds the transport envelope,
 * whose body holds the packages made by CreatePackageRequest. Each package encrypts the file data
 * through Encrypt with the receiver's certificate and records its compression and encryption steps
 * with byte counts. A derived class supplies only the package data type through DataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quanedex.Entities;
using Quanedex.Common.OSTC;

using ExtraStandard;

using Eve.Crypt;
using Eve.Uebertragung.Extra14;

using E=ExtraStandard.Extra14;
using System.Xml.Serialization;
using Eve.MeldeDaten;

namespace Eve.Uebertragung.Gkv.Messages
{
    /// <summary>
    /// Abstract because every package needs a data type, which only a subclass provides.
    /// </summary>
    public abstract class GkvMessageDataSupply
    {
        #region Properties

        /// <summary>
        /// Written into each package's RequestDetails; the transport header carries none.
        /// </summary>
        protected abstract string DataType
        {
            get;
        }

        public GkvTransferMethodHandler Handler
        {
            get;
        }

        #endregion

        #region Constructor / Destructor

        public GkvMessageDataSupply(GkvTransferMethodHandler handler)
        {
            this.Handler = handler;
        }

        #endregion

        #region Encryption methods

        /// <summary>
        /// Encrypts for the receiver certificate looked up by Betriebsnummer and passes along the
        /// sender certificate; a missing receiver certificate throws InvalidOperationException.
        /// </summary>
        private byte[] Encrypt(AbsenderOnlineversand absender, byte[] data, string targetId)
        {
            var certStore = new OstcCertStore(this.Handler.Session, absender);

            var targetAgency = certStore.GetCertificate( ReceiverId.FromBnr(targetId) );
            if (targetAgency == null)
            {
                throw new InvalidOperationException(string.Format("Für den Empfänger {0} ist kein Zertifikat hinterlegt. Ist die Liste der Annahmestellen-Zertifikate aktuell?", targetId));
            }

            var senderAgency = certStore.GetCertificate( SenderId.FromBnr(absender.Betriebsnummer) );
            var output = CryptSv.EncryptMessage( data, targetAgency, senderAgency );

            return output;
        }

        #endregion

        #region Create methods

        /// <summary>
        /// Builds one package for one transmission: the encrypted file data plus header, contact,
        /// transform and data-source plug-ins.
        /// </summary>
        private E.PackageRequestType CreatePackageRequest(AbsenderOnlineversand absender, TransmissionInfo transmissionInfo)
        {
            var receiverName = transmissionInfo.ReceiverName;
            var transmission = transmissionInfo.Transmission;

            var fileEntry = transmissionInfo.File;
            var data = fileEntry.Data;
            // Encryption runs before the test-mode check, so a missing certificate is reported
            // even for a transmission that test mode would reject.
            var payload = this.Encrypt(absender, data, fileEntry.EmpfaengerBetriebsnummer);

            // With SysSendTestData on, only transmissions whose MeldeDaten are flagged as test may
            // be packaged.
            if (Quanedex.Common.DConfiguration.SysSendTestData && !transmission.MeldeDaten.TestMerker)
            {
                throw new InvalidOperationException("Im Test-Modus können keine Echtsendungen versandt werden!");
            }

            var testMerker = Quanedex.Common.DConfiguration.SysSendExtraTestMessage ? ExtraTestIndicator.Process : ExtraTestIndicator.NoTest;
            var messageFileInfo = fileEntry as MessageInfo;
            // Null when the file is not a MessageInfo or has no Vorlaufsatz; SingleOrDefault
            // throws if there is more than one.
            var vorlauf = messageFileInfo?.Vorlaufsaetze?.SingleOrDefault();

            
            // Sender fields prefer the Vorlaufsatz values; otherwise the name is both Absender
            // names joined and trimmed, so Name1 "Muster" with an empty Name2 gives "Muster".
            var request = new E.PackageRequestType
            {
                PackageHeader = new E.PackageRequestHeaderType
                {
                    TestIndicator = testMerker,

                    Sender = new E.SenderType
                    {
                        SenderID = new E.ClassifiableIDType { Value = vorlauf?.BetriebsnummerAbsender ?? absender.Betriebsnummer },
                        Name = new E.TextType
                        {
                            Value = vorlauf?.NameAbsender ?? $"{absender.Name1} {absender.Name2}".Trim()
                        }
                    },
                    Receiver = new E.ReceiverType
                    {
                        ReceiverID = new E.ClassifiableIDType { Value = fileEntry.EmpfaengerBetriebsnummer },
                        Name = new E.TextType { Value = receiverName }
                    },
                    
                    RequestDetails = new E.RequestDetailsType
                    {
                        RequestID = new E.ClassifiableIDType { Value = Guid.NewGuid().ToString() },
                        TimeStamp = DateTime.Now,
                        TimeStampSpecified = true,

                        Procedure = TransferUtilities.GetPackageProcedure( fileEntry),
                        DataType = this.DataType,
                        Scenario = ExtraScenario.RequestWithAcknowledgement,
                    }
                },

                PackagePlugIns = new E.AnyPlugInContainerType
                {
                    Any = new object[]
                    {
                        new E.ContactsType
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
                                    // Step "1" records no compression, so input and output match
                                    // the plain data length, e.g. "2048" and "2048".
                                    order = "1",
                                    Algorithm = new E.CompressionAlgorithmType { id = ExtraCompression.None },
                                    InputData = new E.DataType { bytes = data.Length.ToString() },
                                    OutputData = new E.DataType { bytes = data.Length.ToString() }
                                }
                            },

                            Encryption = new[] {
                                new E.EncryptionType
                                {
                                    // Step "2" records PKCS#7 with the plain length as input and
                                    // the encrypted length as output, e.g. "2048" in and the
                                    // payload size out.
                                    order = "2",
                                    Algorithm = new E.EncryptionAlgorithmType { id = ExtraEncryption.Pkcs7 },
                                    InputData = new E.DataType { bytes = data.Length.ToString() },
                                    OutputData = new E.DataType { bytes = payload.Length.ToString() }                                   
                                }                                
                            }
                        },
                        
                        new E.DataSourceType
                        {
                            DataContainer = new E.DataContainerType
                            {
                               type = ExtraContainerType.File,
                               name = fileEntry.GetMessageId(),
                               created = fileEntry.Erstellungsdatum,
                               createdSpecified = true,
                               encoding = "I1",
                            }
                        }
                    }     
                },

                PackageBody = new E.PackageRequestBodyType
                {
                    Items = new object[] { new E.DataType1
                    {
                        // The body always holds the encrypted payload, never the plain data.
                        Item = new E.Base64CharSequenceType
                        {                            
                            Value = payload
                        }
                    }},
                }
            };

            return request;
        }

        /// <summary>
        /// Wraps one package per transmission, in input order, in a transport envelope addressed to
        /// the handler's fixed receiver.
        /// </summary>
        private E.TransportRequestType CreateFile(AbsenderOnlineversand absender, IEnumerable<TransmissionInfo> transmissionInfos)
        {
            // Unlike the packages, this header sets no test indicator, procedure or data type.
            var transportFile = new E.TransportRequestType
            {
                version = E.SupportedVersionsType.Item14,
                profile = ExtraStandard.GkvKomServer.ExtraProfile.DeuevGkv14,

                TransportHeader = new E.TransportRequestHeaderType()
                {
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
                        RequestID = new E.ClassifiableIDType { Value = Guid.NewGuid().ToString() },
                        TimeStamp = DateTime.Now,
                        TimeStampSpecified = true,

                        Application = new E.ApplicationType()
                        {
                            Product = new E.TextType { Value = ExtraSvMeldung.ExtraSvKonfig.Product },
                            Manufacturer = ExtraSvMeldung.ExtraSvKonfig.Manufacturer,
                            // Version entfällt ab Extra V1.5 (GKV)
                        },

                        Scenario = ExtraScenario.RequestWithAcknowledgement
                    }
                },

                TransportBody = new E.TransportRequestBodyType
                {
                    Items = transmissionInfos.Select(x => this.CreatePackageRequest(absender, x)).Cast<E.IExtraComponent>().ToArray()
                }
            };

            
            return transportFile;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The sequence is enumerated several times (check, First, package building), so it must
        /// yield the same items each time; an empty sequence passes the check and then fails at
        /// First.
        /// </summary>
        public E.TransportRequestType Create(IEnumerable<TransmissionInfo> transmissionInfos)
        {
            if (transmissionInfos.Select(x => x.Mandant).Distinct().Count() > 1)
            {
                throw new TransferProtocolException("Es dürfen nur Daten für einen Mandanten auf einmal versandt werden.");
            }

            var mandant = transmissionInfos.Select(x => x.Mandant).First();
            var z = this.CreateFile(mandant.Absender, transmissionInfos);

            return z;
        }

        #endregion

    }
}
