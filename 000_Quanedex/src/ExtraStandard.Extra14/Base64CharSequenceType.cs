using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Binäre Nutzdaten, Base64-kodiert.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class Base64CharSequenceType
    {
        [XmlText(DataType = "base64Binary")]
        public byte[] Value { get; set; }
    }
}
