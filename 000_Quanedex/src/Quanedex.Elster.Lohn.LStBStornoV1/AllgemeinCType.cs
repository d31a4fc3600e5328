using System.Xml.Serialization;

namespace Quanedex.Elster.Lohn.LStBStornoV1
{
    /// <summary>
    /// Angaben zum Arbeitnehmer einer Stornierung.
    /// </summary>
    [XmlType("StornoAllgemeinCType", Namespace = Quanedex.Elster.Lohn.ElsterNamespace.Value)]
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
