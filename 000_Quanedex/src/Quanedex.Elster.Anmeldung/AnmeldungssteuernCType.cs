using System.Xml.Serialization;

namespace Quanedex.Elster.Anmeldung
{
    /// <summary>
    /// Lohnsteuer-Anmeldung; die Version des Datensatzes bestimmt den Aufbau.
    /// </summary>
    [XmlType(Namespace = ElsterNamespace.Value)]
    public class AnmeldungssteuernCType : IAnmeldungssteuern
    {
        /// <summary>
        /// Version des Datensatzes.
        /// </summary>
        [XmlAttribute("version")]
        public string DatensatzVersion { get; set; }
    }
}
