using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datenbaustein DBBT (Version 04) - Beschäftigungszeiten / Teilzeit.
    /// </summary>
    public class DBBT04 : Datenbaustein
    {
        /// <summary>
        /// Art der Abrechnung "01" = Nachmeldung im Krankheitsfalle "02" = Abrechnung.
        /// </summary>
        public int ARTAB { get; set; }

        /// <summary>
        /// Art des BV (Feld 23, 24) 01 = Teilweises BV 02 = Individuelles BV 03 = Individuelles Teilzeit-BV 04 = Individuelles Voll-BV.
        /// </summary>
        public int ARTBV { get; set; }

        /// <summary>
        /// Erstattungsbetrag.
        /// </summary>
        public int EBU { get; set; }

        /// <summary>
        /// Erstattungssatz bei noch nicht berechneten Erstattungen (ARTAB 02, MUTEN); erfasst werden nur Stellen bis einschl. Tausendstel-% nach dem Komma.
        /// </summary>
        public int ESATZ { get; set; }

        /// <summary>
        /// Erstattungsfähige AG Zuwendungen Das Feld ist entsprechend der fehlenden Einzelnachweise bei nicht zusatzpflichtigen AN für Folgezeiträume frei gestellt. Das bedeutet, dass der AG in den Nachmeldungen und Stornomeldungen den Inhalt des Betrages von der Erstmeldung (ohne Berücksichtigung des Stornokennzeichens) übernehmen kann.
        /// </summary>
        public int EZB { get; set; }

        /// <summary>
        /// Ende des Erstattungszeitraums.
        /// </summary>
        public LocalDate EZEITBIS { get; set; }

        /// <summary>
        /// Beginn des Erstattungszeitraums.
        /// </summary>
        public LocalDate EZEITVOM { get; set; }

        /// <summary>
        /// Arbeitgeber Anteil fortgezahlt.
        /// </summary>
        public int FAGANT { get; set; }

        /// <summary>
        /// Brutto-Entgelt fortgezahlt.
        /// </summary>
        public int FBRUTAU { get; set; }

        /// <summary>
        /// "0" = Satz nicht storniert "1" = Satz storniert.
        /// </summary>
        public string KENNST { get; set; }

        /// <summary>
        /// Mutmaßlicher Entbindungstag (Feld 25) Das Feld muss bei Erst und Nachmeldungen der Erstattungsanzeige gefüllt sein. Bei Vollabrechnungen und bei Stornomeldungen darf das Feld nicht gefüllt sein.
        /// </summary>
        public LocalDate? MUTEN { get; set; }
    }
}
