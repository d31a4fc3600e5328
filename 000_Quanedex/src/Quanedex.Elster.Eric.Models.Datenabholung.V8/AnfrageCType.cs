using System.Collections.Generic;
using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Anfrage nach den zur Abholung bereitstehenden Dateien; die Antwort nennt deren IDs.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class AnfrageCType
    {
        /// <summary>
        /// Die IDs der bereitstehenden Dateien (nur in der Antwort).
        /// </summary>
        [XmlElement("Id")]
        public List<AnfrageCTypeId> Id { get; set; } = new List<AnfrageCTypeId>();

        /// <summary>
        /// Einschränkung der Anfrage.
        /// </summary>
        [XmlAttribute]
        public AnfrageCTypeEinschraenkung einschraenkung { get; set; }

        /// <summary>
        /// Transferticket der Lieferung, zu der die Dateien gehören.
        /// </summary>
        [XmlAttribute]
        public string lieferticket { get; set; }
    }
}
