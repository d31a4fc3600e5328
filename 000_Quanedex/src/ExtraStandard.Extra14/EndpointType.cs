using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Erreichbarkeit (z. B. E-Mail-Adresse) eines Kontakts.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class EndpointType
    {
        [XmlAttribute]
        public EndpointTypeType type { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
