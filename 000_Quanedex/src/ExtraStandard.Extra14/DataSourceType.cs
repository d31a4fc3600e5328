using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Plugin mit der Herkunft der Nutzdaten.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class DataSourceType
    {
        public DataContainerType DataContainer { get; set; }
    }
}
