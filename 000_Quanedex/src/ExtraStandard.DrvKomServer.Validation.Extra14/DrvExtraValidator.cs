using System;
using System.Xml.Linq;
using ExtraStandard.Validation;

namespace ExtraStandard.DrvKomServer.Validation.Extra14
{
    /// <summary>
    /// Prüft die eXTra-1.4-Nachrichten an den Kommunikationsserver der DSRV (Abruf und Bestätigung von Verarbeitungsergebnissen).
    /// </summary>
    public class DrvExtraValidator : ExtraValidator
    {
        public DrvExtraValidator(ExtraMessageType messageType, ExtraTransportDirection direction, bool strict)
            : base(messageType, direction, strict)
        {
        }

        /// <inheritdoc />
        protected override void ValidateMessage(XElement root)
        {
            switch (MessageType)
            {
                case ExtraMessageType.GetProcessingResultQuery:
                    ValidateDataRequest(root);
                    break;
                case ExtraMessageType.AcknowledgeProcessingResultQuery:
                    ValidateConfirmationOfReceipt(root);
                    break;
                case ExtraMessageType.GetProcessingResult:
                    ValidateDataRequest(RequireXmlData(RequireData(ValidateTransport(root, ExtraDataType.DataRequest)), Messages + "DataRequest"));
                    break;
                case ExtraMessageType.AcknowledgeProcessingResult:
                    ValidateConfirmationOfReceipt(RequireXmlData(RequireData(ValidateTransport(root, ExtraDataType.ConfirmationOfReceipt)), Messages + "ConfirmationOfReceipt"));
                    break;
                default:
                    throw new NotSupportedException($"Die Nachricht {MessageType} wird von der DSRV nicht unterstützt.");
            }
        }
    }
}
