using System.Xml.Serialization;

namespace Quanedex.Elster.Anmeldung
{
    /// <summary>
    /// Nutzdaten einer Lohnsteuer-Anmeldung.
    /// </summary>
    [XmlType(Namespace = ElsterNamespace.Value)]
    public class NutzdatenCType
    {
        /// <summary>
        /// Die Lohnsteuer-Anmeldung.
        /// </summary>
        public AnmeldungssteuernCType Anmeldungssteuern { get; set; }
    }
}
