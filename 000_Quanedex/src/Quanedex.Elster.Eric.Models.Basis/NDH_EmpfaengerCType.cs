using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Basis
{
    /// <summary>
    /// Empfänger eines Nutzdatenblocks.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NDH_EmpfaengerCType
    {
        /// <summary>
        /// Art des Empfängers.
        /// </summary>
        [XmlAttribute]
        public EmpfaengerIDSType id { get; set; }

        /// <summary>
        /// Kennung des Empfängers.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
