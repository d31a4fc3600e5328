using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der XML-Schema-Datentyp eines Abfrage-Arguments oder einer Wertemenge.
    /// </summary>
    public enum XSDPrefixedTypeCodes1
    {
        [XmlEnum("xs:string")]
        @string,

        /// <summary>Antwortkennungen (fortlaufende Zahlen).</summary>
        [XmlEnum("xs:long")]
        ResponseId,
    }
}
