using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Absender einer Nachricht.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class SenderType
    {
        public ClassifiableIDType SenderID { get; set; }

        public TextType Name { get; set; }
    }
}
