using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn
{
    /// <summary>
    /// Nutzdaten: Lohnsteuerbescheinigungen und Stornierungen.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NutzdatenCType
    {
        /// <summary>
        /// Die Datensätze.
        /// </summary>
        [XmlElement("Stornierung", typeof(Lstb_storno_000001.StornierungCType))]
        public object[] Items { get; set; }
    }
}
