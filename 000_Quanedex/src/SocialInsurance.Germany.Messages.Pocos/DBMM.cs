using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBMM einer Krankenkassenmeldung (Felder wie in Eve.MeldeDaten.Archivdruck.DatenbausteinDbmm).
    /// </summary>
    public class DBMM : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen Storno.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Kennzeichen Abgabe Monatsmeldung (nur Version 01; in Version 02 Reserve).
        /// </summary>
        public int KENNZMOME { get; set; }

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
