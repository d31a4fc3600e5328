using System.Collections.Generic;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Kopf einer Transport-Antwort.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Response)]
    public class TransportResponseHeaderType
    {
        [XmlElement(Namespace = ExtraNamespaces.Components, DataType = "anyURI")]
        public string TestIndicator { get; set; }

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
            return HeaderFlags.Of(ResponseDetails);
        }

        /// <summary>
        /// Liefert die Meldungen des Berichts mit dem Gewicht Fehler.
        /// </summary>
        public IEnumerable<FlagType> GetErrors()
        {
            return HeaderFlags.ErrorsOf(ResponseDetails);
        }
    }
}
