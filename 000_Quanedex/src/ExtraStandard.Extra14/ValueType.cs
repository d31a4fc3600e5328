using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Wert einer Wertemenge (PropertySet).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ValueType
    {
        [XmlText]
        public string Value { get; set; }
    }
}
