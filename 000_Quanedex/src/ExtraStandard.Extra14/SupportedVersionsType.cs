using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die eXTra-Version einer Transport-Nachricht (Transport/@version).
    /// </summary>
    public enum SupportedVersionsType
    {
        [XmlEnum("1.4")]
        Item14,
    }
}
