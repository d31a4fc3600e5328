using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Download einer Datei, die nicht in die Antwort eingebettet ist.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class AbholungCTypeDownload
    {
        /// <summary>
        /// Adresse der Datei.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Benutzer für den Download.
        /// </summary>
        public string Benutzer { get; set; }

        /// <summary>
        /// Passwort für den Download.
        /// </summary>
        public string Passwort { get; set; }
    }
}
