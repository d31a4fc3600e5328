using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Text.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class TextType
    {
        [XmlText]
        public string Value { get; set; }
    }
}
