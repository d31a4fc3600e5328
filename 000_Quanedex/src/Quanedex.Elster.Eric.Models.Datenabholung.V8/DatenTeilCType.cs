using System.Collections.Generic;
using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// DatenTeil eines ELSTER-Dokuments.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class DatenTeilCType
    {
        /// <summary>
        /// Die Nutzdatenblöcke.
        /// </summary>
        [XmlElement("Nutzdatenblock")]
        public List<NutzdatenblockCType> Nutzdatenblock { get; set; } = new List<NutzdatenblockCType>();
    }
}
