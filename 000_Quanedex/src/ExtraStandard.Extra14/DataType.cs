using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Angaben zu den Daten vor oder nach einer Transformation (InputData/OutputData).
    /// </summary>
    [XmlType("TransformDataType", Namespace = ExtraNamespaces.PlugIns)]
    public class DataType
    {
        /// <summary>Die Größe der Daten in Byte.</summary>
        [XmlAttribute]
        public string bytes { get; set; }
    }
}
