using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Empfänger einer Nachricht.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ReceiverType
    {
        public ClassifiableIDType ReceiverID { get; set; }

        public TextType Name { get; set; }
    }
}
