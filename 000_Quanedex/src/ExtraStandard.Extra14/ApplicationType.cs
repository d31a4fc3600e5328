using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die sendende Anwendung.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class ApplicationType
    {
        public TextType Product { get; set; }

        public string Manufacturer { get; set; }
    }
}
