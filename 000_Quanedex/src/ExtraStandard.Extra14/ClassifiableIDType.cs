using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Kennung (z. B. Betriebsnummer oder Request-ID).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ClassifiableIDType
    {
        [XmlText]
        public string Value { get; set; }
    }
}
