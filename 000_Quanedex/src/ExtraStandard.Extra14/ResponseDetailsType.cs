using System;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Angaben zur Antwort (Kennung, Zeitpunkt, Meldungen).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ResponseDetailsType
    {
        public ClassifiableIDType ResponseID { get; set; }

        public DateTime TimeStamp { get; set; }

        public ReportType Report { get; set; }
    }
}
