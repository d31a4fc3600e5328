using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Die Version einer Empfangsbestätigung (ConfirmationOfReceipt/@version).
    /// </summary>
    public enum ConfirmationOfReceiptTypeVersion
    {
        [XmlEnum("3")]
        Item3,
    }
}
