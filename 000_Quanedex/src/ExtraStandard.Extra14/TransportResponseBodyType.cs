using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Rumpf einer Transport-Antwort: Pakete oder Nutzdaten.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    public class TransportResponseBodyType
    {
        [XmlElement("Package", typeof(PackageResponseType))]
        [XmlElement("Data", typeof(DataType1))]
        public object[] Items { get; set; }
    }
}
