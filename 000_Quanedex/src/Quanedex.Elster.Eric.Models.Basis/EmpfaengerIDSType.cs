using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Basis
{
    /// <summary>
    /// Art des Empfängers im NutzdatenHeader.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public enum EmpfaengerIDSType
    {
        /// <summary>
        /// Finanzverwaltung (Kennung z.B. <c>CS</c> für den Clearingstellen-Server).
        /// </summary>
        F
    }
}
