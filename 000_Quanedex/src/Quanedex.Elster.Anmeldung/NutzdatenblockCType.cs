using System.Xml.Serialization;

namespace Quanedex.Elster.Anmeldung
{
    /// <summary>
    /// Nutzdatenblock eines ELSTER-Dokuments.
    /// </summary>
    [XmlType(Namespace = ElsterNamespace.Value)]
    public class NutzdatenblockCType
    {
        /// <summary>
        /// Die Nutzdaten.
        /// </summary>
        public NutzdatenCType Nutzdaten { get; set; }
    }
}
