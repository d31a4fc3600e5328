using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Version einer Abfrage (DataRequest/@version).
    /// </summary>
    public enum DataRequestTypeVersion
    {
        [XmlEnum("3.0")]
        Item30,

        [XmlEnum("3")]
        Item3,
    }
}
