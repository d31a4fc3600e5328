using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBMS einer Krankenkassenmeldung (Felder wie in Eve.MeldeDaten.Archivdruck.DatenbausteinDbms).
    /// </summary>
    public class DBMS : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen Storno.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Kennzeichen Sozialausgleich.
        /// </summary>
        public int KENNZSOZA { get; set; }

        /// <summary>
        /// Beginn des Zeitraums.
        /// </summary>
        public LocalDate ZRBG { get; set; }

        /// <summary>
        /// Ende des Zeitraums.
        /// </summary>
        public LocalDate ZREN { get; set; }
    }
}
