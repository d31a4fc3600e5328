using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Rumpf eines Pakets in einer Antwort: die Nutzdaten.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    public class PackageResponseBodyType
    {
        [XmlElement("Data", typeof(DataType1))]
        public object[] Items { get; set; }
    }
}
