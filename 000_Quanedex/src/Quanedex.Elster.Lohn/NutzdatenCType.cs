using System.Xml.Serialization;

namespace Quanedex.Elster.Lohn
{
    /// <summary>
    /// Nutzdaten: Lohnsteuerbescheinigungen und Stornierungen.
    /// </summary>
    [XmlType(Namespace = ElsterNamespace.Value)]
    public class NutzdatenCType
    {
        /// <summary>
        /// Die Datensätze.
        /// </summary>
        [XmlElement("Stornierung", typeof(LStBStornoV1.StornierungCType))]
        public object[] Items { get; set; }
    }
}
