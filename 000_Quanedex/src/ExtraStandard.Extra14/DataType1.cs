using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Das Data-Element eines Rumpfs: die Nutzdaten, binär oder als XML.
    /// </summary>
    [XmlType("DataType", Namespace = ExtraNamespaces.Components)]
    public class DataType1 : IExtraComponent
    {
        [XmlElement("Base64CharSequence", typeof(Base64CharSequenceType))]
        [XmlElement("ElementSequence", typeof(ElementSequenceType))]
        public object Item { get; set; }
    }
}
