using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Vergleichswert eines Abfrage-Arguments.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class OperandType
    {
        [XmlText]
        public string Value { get; set; }
    }
}
