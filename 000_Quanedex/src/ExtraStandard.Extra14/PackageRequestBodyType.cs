using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Rumpf eines Pakets in einer Anfrage: die Nutzdaten.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Request)]
    public class PackageRequestBodyType
    {
        [XmlElement("Data", typeof(DataType1))]
        public object[] Items { get; set; }
    }
}
