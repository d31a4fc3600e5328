using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Abfrage bereitgestellter Ergebnisse (Wurzelelement <c>xmsg:DataRequest</c>).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Messages)]
    [XmlRoot("DataRequest", Namespace = ExtraNamespaces.Messages)]
    public class DataRequestType
    {
        /// <summary>Die Argumente der Abfrage; alle müssen zutreffen.</summary>
        [XmlArray("Query")]
        [XmlArrayItem("Argument")]
        public DataRequestArgumentType[] Query { get; set; }

        [XmlAttribute]
        public DataRequestTypeVersion version { get; set; }
    }
}
