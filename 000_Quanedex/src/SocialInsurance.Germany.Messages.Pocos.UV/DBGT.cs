using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.UV
{
    /// <summary>
    /// Datenbaustein DBGT - Gefahrtarifstelle.
    /// </summary>
    public class DBGT : Datenbaustein
    {
        /// <summary>
        /// Gefahrtarifstelle.
        /// </summary>
        public string GTST { get; set; }

        /// <summary>
        /// Bezeichnung der Gefahrtarifstelle.
        /// </summary>
        public string GTSTNAME { get; set; }

        /// <summary>
        /// Betriebsnummer des Unfallversicherungsträgers.
        /// </summary>
        public string BBNRGT { get; set; }

        /// <summary>
        /// Beginn der Gültigkeit der Gefahrtarifstelle.
        /// </summary>
        public LocalDate GTSTVON { get; set; }

        /// <summary>
        /// Ende der Gültigkeit der Gefahrtarifstelle.
        /// </summary>
        public LocalDate? GTSTBIS { get; set; }
    }
}
