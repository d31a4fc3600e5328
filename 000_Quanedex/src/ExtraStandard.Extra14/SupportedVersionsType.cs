using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die eXTra-Version einer Transport-Nachricht (Transport/@version).
    /// </summary>
    /// <remarks>
    /// Alle Schreibweisen stehen für eXTra 1.4 und werden als <c>1.4</c> geschrieben.
    /// </remarks>
    public enum SupportedVersionsType
    {
        [XmlEnum("1.4")]
        Item14,

        [XmlEnum("1.4")]
        Item34 = Item14,

        [XmlEnum("1.4")]
        Item4_1 = Item14,
    }
}
