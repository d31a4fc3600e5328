using System.Xml.Serialization;
using ExtraStandard.Extra14;

namespace ExtraStandard.Extra11
{
    /// <summary>
    /// Eine Fehlerantwort nach eXTra 1.1 (Wurzelelement <c>xerr:Error</c>, Bericht in den Antwortangaben).
    /// </summary>
    [XmlType(Namespace = "http://www.extra-standard.de/namespace/error/1")]
    [XmlRoot("Error", Namespace = "http://www.extra-standard.de/namespace/error/1")]
    public class ExtraErrorType
    {
        [XmlElement(Namespace = "http://www.extra-standard.de/namespace/components/1")]
        public ResponseDetailsType ResponseDetails { get; set; }
    }
}
