using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// ID einer zur Abholung bereitstehenden Datei.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class AnfrageCTypeId
    {
        /// <summary>
        /// Die ID.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
