using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Plugin mit den Kontaktdaten des Absenders.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class ContactsType
    {
        [XmlElement("SenderContact")]
        public ContactType[] SenderContact { get; set; }

        [XmlAttribute]
        public ContactsTypeVersion version { get; set; }

        [XmlIgnore]
        public bool versionSpecified { get; set; }
    }
}
