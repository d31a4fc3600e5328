using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Datenabholung: Anfrage nach bereitstehenden Dateien, Abholung einer Datei oder Bestätigung ihres Empfangs.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class DatenabholungCType
    {
        /// <summary>
        /// <see cref="AnfrageCType"/>, <see cref="AbholungCType"/> oder <see cref="EmpfangsbestaetigungCType"/>.
        /// </summary>
        [XmlElement("Anfrage", typeof(AnfrageCType))]
        [XmlElement("Abholung", typeof(AbholungCType))]
        [XmlElement("Empfangsbestaetigung", typeof(EmpfangsbestaetigungCType))]
        public object Item1 { get; set; }
    }
}
