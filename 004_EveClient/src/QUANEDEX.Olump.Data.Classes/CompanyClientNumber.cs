using Quanedex.Entities;

namespace QUANEDEX.Olump.Data.Classes
{
    /// <summary>
    /// Die Mandantennummer der Firma, von der ein Meldesatz stammt.
    /// </summary>
    public class CompanyClientNumber
    {
        public CompanyClientNumber(Firma firma)
        {
            ClientNumber = firma?.Mandantennummer;
            IsClientNumber = ClientNumber.HasValue && firma.IstMandantennummerDrucken;
        }

        /// <summary>
        /// Die Mandantennummer der Firma oder <c>null</c>.
        /// </summary>
        public int? ClientNumber { get; }

        /// <summary>
        /// Gibt an, ob die Mandantennummer auf Ausdrucken erscheint.
        /// </summary>
        public bool IsClientNumber { get; }
    }
}
