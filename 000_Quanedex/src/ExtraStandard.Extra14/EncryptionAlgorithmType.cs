using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Das Verfahren einer Verschlüsselung.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class EncryptionAlgorithmType
    {
        [XmlAttribute(DataType = "anyURI")]
        public string id { get; set; }
    }
}
