using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Meldung (Flag) in einem Protokoll-Plugin.
    /// </summary>
    [XmlType("FlagType", Namespace = ExtraNamespaces.PlugIns)]
    public class FlagType1
    {
        public FlagCodeType Code { get; set; }

        public TextType Text { get; set; }
    }
}
