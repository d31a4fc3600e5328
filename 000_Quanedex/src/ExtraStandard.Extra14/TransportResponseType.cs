using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine eXTra-Transport-Antwort (Wurzelelement <c>xres:Transport</c>).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    [XmlRoot("Transport", Namespace = ExtraNamespaces.Response)]
    public class TransportResponseType
    {
        public TransportResponseHeaderType TransportHeader { get; set; }

        public AnyPlugInContainerType TransportPlugIns { get; set; }

        public TransportResponseBodyType TransportBody { get; set; }

        [XmlAttribute]
        public SupportedVersionsType version { get; set; }

        [XmlAttribute(DataType = "anyURI")]
        public string profile { get; set; }
    }
}
