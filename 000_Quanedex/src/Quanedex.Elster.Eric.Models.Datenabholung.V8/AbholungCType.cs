using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Abholung einer Datei; die Antwort enthält die verschlüsselten Daten oder einen Download.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class AbholungCType
    {
        /// <summary>
        /// Die verschlüsselten Daten (Base64, <see cref="string"/>) oder ein <see cref="AbholungCTypeDownload"/> (nur in der Antwort).
        /// </summary>
        [XmlElement("Daten", typeof(string))]
        [XmlElement("Download", typeof(AbholungCTypeDownload))]
        public object Item { get; set; }

        /// <summary>
        /// ID der Datei.
        /// </summary>
        [XmlAttribute]
        public string id { get; set; }
    }
}
