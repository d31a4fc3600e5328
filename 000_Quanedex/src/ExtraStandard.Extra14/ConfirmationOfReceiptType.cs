using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Empfangsbestätigung abgerufener Ergebnisse (Wurzelelement <c>xmsg:ConfirmationOfReceipt</c>).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Messages)]
    [XmlRoot("ConfirmationOfReceipt", Namespace = ExtraNamespaces.Messages)]
    public class ConfirmationOfReceiptType
    {
        /// <summary>Die bestätigten Antwortkennungen.</summary>
        public PropertySetType PropertySet { get; set; }

        [XmlAttribute]
        public ConfirmationOfReceiptTypeVersion version { get; set; }
    }
}
