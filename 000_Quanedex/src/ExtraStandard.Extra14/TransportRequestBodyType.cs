using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Rumpf einer Transport-Anfrage: Pakete oder Nutzdaten.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Request)]
    public class TransportRequestBodyType
    {
        [XmlElement("Package", typeof(PackageRequestType))]
        [XmlElement("Data", typeof(DataType1))]
        public object[] Items { get; set; }
    }
}
