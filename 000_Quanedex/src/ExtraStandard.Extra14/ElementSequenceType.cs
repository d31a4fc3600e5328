using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Nutzdaten als XML-Elemente (Abfrage oder Empfangsbestätigung).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ElementSequenceType
    {
        [XmlElement("DataRequest", typeof(DataRequestType), Namespace = ExtraNamespaces.Messages)]
        [XmlElement("ListOfDataRequest", typeof(ListOfDataRequestType), Namespace = ExtraNamespaces.Messages)]
        [XmlElement("ConfirmationOfReceipt", typeof(ConfirmationOfReceiptType), Namespace = ExtraNamespaces.Messages)]
        public object[] Any { get; set; }
    }
}
