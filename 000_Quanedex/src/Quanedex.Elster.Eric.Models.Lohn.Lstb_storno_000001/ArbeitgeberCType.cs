using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn.Lstb_storno_000001
{
    /// <summary>
    /// Arbeitgeber einer Stornierung.
    /// </summary>
    [XmlType("StornoArbeitgeberCType", Namespace = ElsterNamespaces.ElsterV11)]
    public class ArbeitgeberCType
    {
        /// <summary>
        /// Name des Arbeitgebers.
        /// </summary>
        public string ArbGName { get; set; }
    }
}
