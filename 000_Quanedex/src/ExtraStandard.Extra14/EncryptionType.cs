using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Verschlüsselung der Nutzdaten mit ihrer Reihenfolge und den Datengrößen davor und danach.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class EncryptionType
    {
        public EncryptionAlgorithmType Algorithm { get; set; }

        public DataType InputData { get; set; }

        public DataType OutputData { get; set; }

        /// <summary>Die Position in der Reihenfolge der Transformationen.</summary>
        [XmlAttribute(DataType = "positiveInteger")]
        public string order { get; set; }
    }
}
