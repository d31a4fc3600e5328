using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn.Lstb_storno_000001
{
    /// <summary>
    /// Angaben zum Arbeitnehmer einer Stornierung.
    /// </summary>
    [XmlType("StornoAllgemeinCType", Namespace = ElsterNamespaces.ElsterV11)]
    public class AllgemeinCType
    {
        /// <summary>
        /// eTIN des Arbeitnehmers.
        /// </summary>
        public string ETIN { get; set; }

        /// <summary>
        /// Identifikationsnummer des Arbeitnehmers.
        /// </summary>
        public string IdNr { get; set; }

        /// <summary>
        /// Ordnungsmerkmal des Arbeitgebers für den Arbeitnehmer.
        /// </summary>
        public string Ordnungsmerkmal { get; set; }
    }
}
