using System;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Angaben zur Anfrage (Kennung, Zeitpunkt, Verfahren, Datentyp, Szenario).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class RequestDetailsType
    {
        public ClassifiableIDType RequestID { get; set; }

        public DateTime TimeStamp { get; set; }

        [XmlIgnore]
        public bool TimeStampSpecified { get; set; }

        public ApplicationType Application { get; set; }

        public string Procedure { get; set; }

        public string DataType { get; set; }

        public string Scenario { get; set; }
    }
}
