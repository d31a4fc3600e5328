using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Kopf einer Transport-Antwort.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    public class TransportResponseHeaderType : ResponseHeaderType
    {
    }
}
