using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Version des Kontakt-Plugins (Contacts/@version).
    /// </summary>
    public enum ContactsTypeVersion
    {
        [XmlEnum("1.0")]
        Item10,

        [XmlEnum("1")]
        Item1,

        [XmlEnum("")]
        Empty,
    }
}
