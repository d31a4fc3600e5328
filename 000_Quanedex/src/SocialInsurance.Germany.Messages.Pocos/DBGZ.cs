using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBGZ einer Krankenkassenmeldung (Felder wie in Eve.MeldeDaten.Archivdruck.DatenbausteinDbgz).
    /// </summary>
    public class DBGZ : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen Storno.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Kennzeichen Gleitzone.
        /// </summary>
        public int KENNZGLZ { get; set; }

        /// <summary>
        /// Laufendes Gesamtentgelt.
        /// </summary>
        public int GAEG { get; set; }

        /// <summary>
        /// Einmalig gezahltes Gesamtentgelt.
        /// </summary>
        public int EGAEG { get; set; }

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
