using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datenbaustein DBAU (Version 04) - Arbeitsunfähigkeit.
    /// </summary>
    public class DBAU04 : Datenbaustein
    {
        /// <summary>
        /// Abtretung.
        /// </summary>
        public bool ABTG { get; set; }

        /// <summary>
        /// Art der Abrechnung "01" = Nachmeldung im Krankheitsfalle "02" = Abrechnung.
        /// </summary>
        public int ARTAB { get; set; }

        /// <summary>
        /// Art der ausfall zeit.
        /// </summary>
        public int ARTAUSFALLZ { get; set; }

        /// <summary>
        /// Art des entgelt.
        /// </summary>
        public int ARTEG { get; set; }

        /// <summary>
        /// Ausfall zeit.
        /// </summary>
        public int AUSFALLZ { get; set; }

        /// <summary>
        /// Kennzeichen erster au tag gearbeitet.
        /// </summary>
        public bool AUTG { get; set; }

        /// <summary>
        /// Arbeitszeit woechentlich.
        /// </summary>
        public int AZWOECH { get; set; }

        /// <summary>
        /// Arbeitszeit taeglich.
        /// </summary>
        public int AZTGL { get; set; }

        /// <summary>
        /// Erstattungsbetrag.
        /// </summary>
        public int EBU { get; set; }

        /// <summary>
        /// Erforderlich bei Entgeltmeldung Sonst nicht belegt (nur ganzzahlige Beträge, durch 100 teilbar).
        /// </summary>
        public int EG { get; set; }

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
        /// Kennzeichen verarbeitung.
        /// </summary>
        public int KENNZV { get; set; }

        /// <summary>
        /// Letzter arbeitstag.
        /// </summary>
        public LocalDate LAT { get; set; }

        /// <summary>
        /// Ursache arbeitsunfaehigkeit.
        /// </summary>
        public int URAU { get; set; }
    }
}
