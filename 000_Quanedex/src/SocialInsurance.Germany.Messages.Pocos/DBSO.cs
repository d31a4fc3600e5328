using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBSO - Sofortmeldung.
    /// </summary>
    public class DBSO : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen storno.
        /// </summary>
        public string KENNZSTSO { get; set; }

        /// <summary>
        /// Zeitraum beginn.
        /// </summary>
        public LocalDate ZRBGSO { get; set; }
    }
}
