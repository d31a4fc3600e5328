using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Einschränkung einer Anfrage der Datenabholung.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public enum AnfrageCTypeEinschraenkung
    {
        /// <summary>
        /// Nur Dateien zu dem Transferticket der Lieferung (<see cref="AnfrageCType.lieferticket"/>).
        /// </summary>
        transfertickets
    }
}
