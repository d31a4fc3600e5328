using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Das Verfahren einer Komprimierung.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class CompressionAlgorithmType
    {
        [XmlAttribute(DataType = "anyURI")]
        public string id { get; set; }
    }
}
