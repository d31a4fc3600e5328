using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Bericht einer Antwort: die Meldungen (Flags) des Servers.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ReportType
    {
        [XmlElement("Flag")]
        public FlagType[] Flag { get; set; }
    }
}
