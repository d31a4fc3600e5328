using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Header eines Nutzdatenblocks.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NutzdatenHeaderCType
    {
        /// <summary>
        /// Ticket des Nutzdatenblocks.
        /// </summary>
        public string NutzdatenTicket { get; set; }

        /// <summary>
        /// Empfänger des Nutzdatenblocks.
        /// </summary>
        public NDH_EmpfaengerCType Empfaenger { get; set; }

        /// <summary>
        /// Hersteller des erstellenden Programms.
        /// </summary>
        public NDH_HerstellerCType Hersteller { get; set; }

        /// <summary>
        /// Datenlieferant.
        /// </summary>
        public string DatenLieferant { get; set; }
    }
}
