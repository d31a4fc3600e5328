using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn.Lstb_storno_000001
{
    /// <summary>
    /// Anweisung einer Stornierung.
    /// </summary>
    [XmlType("StornoAnweisungCType", Namespace = ElsterNamespaces.ElsterV11)]
    public class AnweisungCType
    {
        /// <summary>
        /// Kennung der Stornierung.
        /// </summary>
        public string KmId { get; set; }

        /// <summary>
        /// Kennung der stornierten Bescheinigung.
        /// </summary>
        public string RefKmId { get; set; }
    }
}
