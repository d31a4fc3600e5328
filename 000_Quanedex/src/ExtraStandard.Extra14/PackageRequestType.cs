using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Paket in einer Transport-Anfrage (eine Meldedatei mit eigenem Kopf).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Request)]
    public class PackageRequestType : IExtraComponent
    {
        public PackageRequestHeaderType PackageHeader { get; set; }

        public AnyPlugInContainerType PackagePlugIns { get; set; }

        public PackageRequestBodyType PackageBody { get; set; }
    }
}
