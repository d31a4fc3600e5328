using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Code einer Meldung (z. B. <c>E104</c>).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class FlagCodeType
    {
        [XmlText]
        public string Value { get; set; }
    }
}
