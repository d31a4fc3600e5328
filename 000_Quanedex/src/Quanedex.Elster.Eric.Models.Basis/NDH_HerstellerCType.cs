using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Basis
{
    /// <summary>
    /// Hersteller des Programms, das den Nutzdatenblock erstellt hat.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NDH_HerstellerCType
    {
        /// <summary>
        /// Name des Produkts.
        /// </summary>
        public string ProduktName { get; set; }

        /// <summary>
        /// Version des Produkts.
        /// </summary>
        public string ProduktVersion { get; set; }
    }
}
