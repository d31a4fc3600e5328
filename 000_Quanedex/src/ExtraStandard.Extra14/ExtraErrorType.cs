using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Fehlerantwort des Servers (Wurzelelement <c>xerr:Error</c>), wenn eine Nachricht nicht verarbeitet wurde.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Error)]
    [XmlRoot("Error", Namespace = ExtraNamespaces.Error)]
    public class ExtraErrorType
    {
        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public RequestDetailsType RequestDetails { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public ReportType Report { get; set; }

        /// <summary>
        /// Liefert alle Meldungen des Fehlerberichts.
        /// </summary>
        public IEnumerable<FlagType> GetFlags()
        {
            return Report?.Flag ?? Enumerable.Empty<FlagType>();
        }
    }
}
