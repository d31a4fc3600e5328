using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBKS für die Knappschaft (KENNZKS = K).
    /// </summary>
    public class DBKSK : DBKS
    {
        /// <summary>
        /// Abkehrgrund knappschaft.
        /// </summary>
        public string ABKGDKNV { get; set; }

        /// <summary>
        /// Ausbildungstand knappschaft.
        /// </summary>
        public string AUSBKNV { get; set; }

        /// <summary>
        /// Bezug bermannspraemie knappschaft.
        /// </summary>
        public string BPUT { get; set; }

        /// <summary>
        /// Beschaeftigungsende knappschaft.
        /// </summary>
        public LocalDate ENDEVS { get; set; }

        /// <summary>
        /// Taetigkeitsschluessel knappschaft.
        /// </summary>
        public string TTSCKNV { get; set; }
    }
}
