using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine eXTra-Transport-Anfrage (Wurzelelement <c>xreq:Transport</c>).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Request)]
    [XmlRoot("Transport", Namespace = ExtraNamespaces.Request)]
    public class TransportRequestType
    {
        public TransportRequestHeaderType TransportHeader { get; set; }

        public AnyPlugInContainerType TransportPlugIns { get; set; }

        public TransportRequestBodyType TransportBody { get; set; }

        [XmlAttribute]
        public SupportedVersionsType version { get; set; }

        [XmlAttribute(DataType = "anyURI")]
        public string profile { get; set; }
    }
}
