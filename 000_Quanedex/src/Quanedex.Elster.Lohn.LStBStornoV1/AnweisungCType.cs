using System.Xml.Serialization;

namespace Quanedex.Elster.Lohn.LStBStornoV1
{
    /// <summary>
    /// Anweisung einer Stornierung.
    /// </summary>
    [XmlType("StornoAnweisungCType", Namespace = Quanedex.Elster.Lohn.ElsterNamespace.Value)]
    public class AnweisungCType
    {
        /// <summary>
        /// Kennung der Stornierung.
        /// </summary>
        public string KmId { get; set; }

        /// <summary>
        /// Kennung der stornierten Bescheinigung.
        /// </summary>
        public string RefKmId { get; set; }
    }
}
