using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Kopf einer Antwort (Transport oder Paket).
    /// </summary>
    public abstract class ResponseHeaderType
    {
        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public SenderType Sender { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public ReceiverType Receiver { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public RequestDetailsType RequestDetails { get; set; }

        [XmlElement(Namespace = ExtraNamespaces.Components)]
        public ResponseDetailsType ResponseDetails { get; set; }

        /// <summary>
        /// Liefert alle Meldungen des Berichts.
        /// </summary>
        public IEnumerable<FlagType> GetFlags()
        {
            return ResponseDetails?.Report?.Flag ?? Enumerable.Empty<FlagType>();
        }

        /// <summary>
        /// Liefert die Meldungen des Berichts mit dem Gewicht Fehler.
        /// </summary>
        public IEnumerable<FlagType> GetErrors()
        {
            return GetFlags().Where(ExtraUtilities.IsError);
        }
    }
}
