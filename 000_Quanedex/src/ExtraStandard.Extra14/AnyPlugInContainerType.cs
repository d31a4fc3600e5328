using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Plugins eines Transports oder Pakets (Kontakte, Transformationen, Datenquelle).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class AnyPlugInContainerType
    {
        [XmlElement("Contacts", typeof(ContactsType), Namespace = ExtraNamespaces.PlugIns)]
        [XmlElement("DataTransforms", typeof(DataTransformsType), Namespace = ExtraNamespaces.PlugIns)]
        [XmlElement("DataSource", typeof(DataSourceType), Namespace = ExtraNamespaces.PlugIns)]
        public object[] Any { get; set; }
    }
}
