using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Kopf eines Pakets in einer Anfrage.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Request)]
    public class PackageRequestHeaderType
    {
        [XmlElement(Namespace = ExtraNamespaces.Components, DataType = "anyURI")]
        public string TestIndicator { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public SenderType Sender { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public ReceiverType Receiver { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public RequestDetailsType RequestDetails { get; set; }
    }
}
