using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datenbaustein DBZU (Version 04) - Zuschuss zum Mutterschaftsgeld.
    /// </summary>
    public class DBZU04 : Datenbaustein
    {
        /// <summary>
        /// Art der Abrechnung "01" = Nachmeldung im Krankheitsfalle "02" = Abrechnung.
        /// </summary>
        public int ARTAB { get; set; }

        /// <summary>
        /// Brutto engelt monatlich.
        /// </summary>
        public int BRUTMON { get; set; }

        /// <summary>
        /// Ende des Erstattungszeitraums.
        /// </summary>
        public LocalDate EZEITBIS { get; set; }

        /// <summary>
        /// Beginn des Erstattungszeitraums.
        /// </summary>
        public LocalDate EZEITVOM { get; set; }

        /// <summary>
        /// Kennzeichen verarbeitung.
        /// </summary>
        public int KENNZV { get; set; }

        /// <summary>
        /// Mutmaßlicher Entbindungstag (Feld 25) Das Feld muss bei Erst und Nachmeldungen der Erstattungsanzeige gefüllt sein. Bei Vollabrechnungen und bei Stornomeldungen darf das Feld nicht gefüllt sein.
        /// </summary>
        public LocalDate? MUTEN { get; set; }

        /// <summary>
        /// Netto entgelt taeglich aus anderer beschaeft.
        /// </summary>
        public int NETBESCH { get; set; }

        /// <summary>
        /// Netto entgelt monatlich.
        /// </summary>
        public int NETMON { get; set; }

        /// <summary>
        /// Netto entgelt taeglich.
        /// </summary>
        public int NETTG { get; set; }

        /// <summary>
        /// Schutzfrist ende.
        /// </summary>
        public LocalDate SFRISTBIS { get; set; }

        /// <summary>
        /// Schutzfrist beginn.
        /// </summary>
        public LocalDate SFRISTVOM { get; set; }

        /// <summary>
        /// Zuschuss zum muttergeld.
        /// </summary>
        public int ZUMUG { get; set; }
    }
}
