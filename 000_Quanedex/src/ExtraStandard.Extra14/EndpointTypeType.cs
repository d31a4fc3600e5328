using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Art einer Erreichbarkeit (Endpoint/@type).
    /// </summary>
    public enum EndpointTypeType
    {
        [XmlEnum("SMTP")]
        Email,
    }
}
