using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Kopf eines Pakets in einer Antwort.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    public class PackageResponseHeaderType : ResponseHeaderType
    {
    }
}
