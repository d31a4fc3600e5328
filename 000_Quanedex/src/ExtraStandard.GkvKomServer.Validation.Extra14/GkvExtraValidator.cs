using System;
using System.Xml.Linq;
using ExtraStandard.Validation;

namespace ExtraStandard.GkvKomServer.Validation.Extra14
{
    /// <summary>
    /// Prüft die eXTra-1.4-Nachrichten an den GKV-Kommunikationsserver (Abfrage und Quittung).
    /// </summary>
    /// <remarks>
    /// Abfrage und Quittung werden beim GKV-Kommunikationsserver als binäre (ggf. verschlüsselte) Nutzdaten übertragen;
    /// geprüft wird dann nur, dass die Nutzdaten vorhanden sind.
    /// </remarks>
    public class GkvExtraValidator : ExtraValidator
    {
        public GkvExtraValidator(ExtraMessageType messageType, ExtraTransportDirection direction, bool strict = false)
            : base(messageType, direction, strict)
        {
        }

        /// <inheritdoc />
        protected override void ValidateMessage(XElement root)
        {
            switch (MessageType)
            {
                case ExtraMessageType.DataTransfer:
                    ValidateDataRequestOrList(root);
                    break;
                case ExtraMessageType.Quittung:
                    ValidateConfirmationOfReceipt(root);
                    break;
                case ExtraMessageType.Transport:
                    ValidateBinaryData(RequireData(ValidateTransport(root, ExtraDataType.Anfrage)));
                    break;
                case ExtraMessageType.DeliveryContainer:
                    ValidateBinaryData(RequireData(ValidateTransport(root, ExtraDataType.Quittung)));
                    break;
                default:
                    throw new NotSupportedException($"Die Nachricht {MessageType} wird vom GKV-Kommunikationsserver nicht unterstützt.");
            }
        }
    }
}
