using System;
using System.Collections.Generic;
using System.Linq;

using Quanedex.Common.OSTC;
using Quanedex.Entities;

using Eve.Crypt;
using Eve.MeldeDaten;
using Eve.Uebertragung.Gkv;

using ExtraStandard;
using ExtraStandard.Extra14;

namespace Eve.Uebertragung.Dsrv.Messages
{
    /// <summary>
    /// Erstellt einen verschlüsselten DataTransfer (eXTra 1.4) an die DSRV.
    /// </summary>
    public abstract class DsrvMessageDataSupply : IDsrvMessage
    {
        private readonly string _procedure;
        private readonly string _profile;

        protected DsrvMessageDataSupply(DsrvTransferMethodHandler handler, string procedure, string profile)
        {
            Handler = handler;
            _procedure = procedure;
            _profile = profile;
        }

        public DsrvTransferMethodHandler Handler { get; }

        /// <summary>
        /// Der eXTra-Datentyp der Nutzdaten.
        /// </summary>
        protected abstract string DataType { get; }

        private byte[] Encrypt(AbsenderOnlineversand absender, byte[] data, string targetId)
        {
            var certStore = new OstcCertStore(Handler.Session, absender);

            var targetAgency = certStore.GetCertificate(ReceiverId.FromBnr(targetId));
            if (targetAgency == null)
            {
                throw new InvalidOperationException(string.Format("Für den Empfänger {0} ist kein Zertifikat hinterlegt. Ist die Liste der Annahmestellen-Zertifikate aktuell?", targetId));
            }

            var senderAgency = certStore.GetCertificate(SenderId.FromBnr(absender.Betriebsnummer));
            return CryptSv.EncryptMessage(data, targetAgency, senderAgency);
        }

        /// <summary>
        /// Erstellt den serialisierten DataTransfer für die angegebene Datensendung.
        /// </summary>
        /// <param name="transmissionInfos">Die Datensendung (die DSRV nimmt nur eine Datei je Anfrage an).</param>
        /// <returns>Die serialisierte eXTra-Anfrage.</returns>
        public byte[] Create(IReadOnlyCollection<TransmissionInfo> transmissionInfos)
        {
            if (transmissionInfos.Count != 1)
            {
                throw new TransferProtocolException("Die DSRV nimmt nur eine Datei je Übertragung an.");
            }

            var transmissionInfo = transmissionInfos.Single();
            var absender = transmissionInfo.Mandant.Absender;
            var file = transmissionInfo.File;

            if (Quanedex.Common.DConfiguration.SysSendTestData && !transmissionInfo.Transmission.MeldeDaten.TestMerker)
            {
                throw new InvalidOperationException("Im Test-Modus können keine Echtsendungen versandt werden!");
            }

            var data = file.Data;
            var encrypted = Encrypt(absender, data, file.EmpfaengerBetriebsnummer);

            var request = new TransportRequestType
            {
                version = SupportedVersionsType.Item14,
                profile = _profile,
                TransportHeader = new TransportRequestHeaderType
                {
                    TestIndicator = Quanedex.Common.DConfiguration.SysSendExtraTestMessage ? ExtraTestIndicator.Process : ExtraTestIndicator.NoTest,
                    Sender = new SenderType
                    {
                        SenderID = new ClassifiableIDType { Value = absender.Betriebsnummer },
                        Name = new TextType { Value = $"{absender.Name1} {absender.Name2}".Trim() }
                    },
                    Receiver = new ReceiverType
                    {
                        ReceiverID = new ClassifiableIDType { Value = DsrvTransferMethodHandler.ReceiverID }
                    },
                    RequestDetails = new RequestDetailsType
                    {
                        RequestID = new ClassifiableIDType { Value = Guid.NewGuid().ToString() },
                        TimeStamp = DateTime.Now,
                        TimeStampSpecified = true,
                        Application = new ApplicationType
                        {
                            Product = new TextType { Value = ExtraSvMeldung.ExtraSvKonfig.Product },
                            Manufacturer = ExtraSvMeldung.ExtraSvKonfig.Manufacturer
                        },
                        Scenario = ExtraScenario.RequestWithAcknowledgement,
                        Procedure = _procedure,
                        DataType = DataType
                    }
                },
                TransportPlugIns = new AnyPlugInContainerType(),
                TransportBody = new TransportRequestBodyType()
            };

            var dataSource = new DataSourceType
            {
                DataContainer = new DataContainerType
                {
                    type = ExtraContainerType.File,
                    name = file.GetMessageId(),
                    created = file.Erstellungsdatum,
                    createdSpecified = true,
                    encoding = "I1"
                }
            };

            DsrvUtilities.SetTransferDataMessage(absender, Handler, request, data, encrypted, dataSource);

            var helper = new ExtraInformationHelper(Handler.Session, transmissionInfo.Transmission);
            helper.FillValuesForDataSupply(request);

            return ExtraStandard.ExtraUtilities.Serialize(request);
        }
    }
}
