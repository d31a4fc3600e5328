using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Mehrere Abfragen in einer Nachricht (Wurzelelement <c>xmsg:ListOfDataRequest</c>).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Messages)]
    [XmlRoot("ListOfDataRequest", Namespace = ExtraNamespaces.Messages)]
    public class ListOfDataRequestType
    {
        [XmlElement("DataRequest")]
        public DataRequestType[] DataRequest { get; set; }
    }
}
