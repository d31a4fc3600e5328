using System;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Container (z. B. Datei), aus dem die Nutzdaten stammen.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.PlugIns)]
    public class DataContainerType
    {
        [XmlAttribute(DataType = "anyURI")]
        public string type { get; set; }

        /// <summary>Der Name des Containers (Dateiname).</summary>
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public DateTime created { get; set; }

        [XmlIgnore]
        public bool createdSpecified { get; set; }

        /// <summary>Der Zeichensatz der Nutzdaten (z. B. <c>I1</c> für ISO-8859-1).</summary>
        [XmlAttribute]
        public string encoding { get; set; }
    }
}
