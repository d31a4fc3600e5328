using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Plugin mit den auf die Nutzdaten angewandten Transformationen (Komprimierung, Verschlüsselung).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class DataTransformsType
    {
        [XmlElement("Compression")]
        public CompressionType[] Compression { get; set; }

        [XmlElement("Encryption")]
        public EncryptionType[] Encryption { get; set; }
    }
}
