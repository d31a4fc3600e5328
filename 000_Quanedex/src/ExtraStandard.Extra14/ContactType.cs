using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Kontakt mit seinen Erreichbarkeiten.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class ContactType
    {
        [XmlElement("Endpoint")]
        public EndpointType[] Endpoint { get; set; }
    }
}
