using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Paket in einer Transport-Antwort (eine Rückmeldung mit eigenem Kopf).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    public class PackageResponseType : IExtraComponent
    {
        public PackageResponseHeaderType PackageHeader { get; set; }

        public AnyPlugInContainerType PackagePlugIns { get; set; }

        public PackageResponseBodyType PackageBody { get; set; }
    }
}
