using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Bestätigung des Empfangs einer abgeholten Datei; danach wird sie nicht mehr bereitgestellt.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class EmpfangsbestaetigungCType
    {
        /// <summary>
        /// ID der Datei.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }
    }
}
