using System.Xml.Serialization;

namespace Quanedex.Elster.Lohn.LStBStornoV1
{
    /// <summary>
    /// Arbeitgeber einer Stornierung.
    /// </summary>
    [XmlType("StornoArbeitgeberCType", Namespace = Quanedex.Elster.Lohn.ElsterNamespace.Value)]
    public class ArbeitgeberCType
    {
        /// <summary>
        /// Name des Arbeitgebers.
        /// </summary>
        public string ArbGName { get; set; }
    }
}
