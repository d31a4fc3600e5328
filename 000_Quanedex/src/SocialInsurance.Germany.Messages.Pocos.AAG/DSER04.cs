using System;
using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datensatz Erstattung AAG DSER (Version 04).
    /// </summary>
    public class DSER04 : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }

        /// <summary>
        /// Datenbaustein DBNA.
        /// </summary>
        public DBNA DBNA { get; set; }

        /// <summary>
        /// Datenbaustein DBAA.
        /// </summary>
        public DBAA DBAA { get; set; }

        /// <summary>
        /// Datenbaustein DBBV.
        /// </summary>
        public DBBV DBBV { get; set; }

        /// <summary>
        /// Datenbaustein DBZU.
        /// </summary>
        public DBZU04 DBZU { get; set; }

        /// <summary>
        /// Datenbaustein DBAU.
        /// </summary>
        public DBAU04 DBAU { get; set; }

        /// <summary>
        /// Datenbaustein DBBT.
        /// </summary>
        public DBBT04 DBBT { get; set; }

        /// <summary>
        /// Abrechnungsprogramm.
        /// </summary>
        public int APRO { get; set; }

        /// <summary>
        /// Art der Versicherung.
        /// </summary>
        public int ARTVERS { get; set; }

        /// <summary>
        /// Aktenzeichen krankenkasse.
        /// </summary>
        public string AZKK { get; set; }

        /// <summary>
        /// Aktenzeichen verursacher.
        /// </summary>
        public string AZVU { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string BBNRAB { get; set; }

        /// <summary>
        /// Betriebsnummer abrechnungs stelle.
        /// </summary>
        public string BBNRAS { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string BBNREP { get; set; }

        /// <summary>
        /// Betriebsnummer krankenkasse beschaeftigter.
        /// </summary>
        public string BBNRKK { get; set; }

        /// <summary>
        /// Betriebsnummer verursacher.
        /// </summary>
        public string BBNRVU { get; set; }

        /// <summary>
        /// Beschäftigt seit.
        /// </summary>
        public LocalDate BESCHSEIT { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Grund der Abgabe.
        /// </summary>
        public int GD { get; set; }

        /// <summary>
        /// Geschlecht des AN. 1 = männlich, 2 = weiblich, leer bei Erstmeldungen (AN-Neuanmeldung) 3 = Divers 5 = unbestimmt.
        /// </summary>
        public string GE { get; set; }

        /// <summary>
        /// Geburtsdatum.
        /// </summary>
        public LocalDate GEBDA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBAA vorhanden ist.
        /// </summary>
        public bool MMDBAA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBAU vorhanden ist.
        /// </summary>
        public bool MMDBAU { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBBT vorhanden ist.
        /// </summary>
        public bool MMDBBT { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBBV vorhanden ist.
        /// </summary>
        public bool MMDBBV { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBNA vorhanden ist.
        /// </summary>
        public bool MMDBNA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBZU vorhanden ist.
        /// </summary>
        public bool MMDBZU { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public string MODID { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public string PRODID { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Versicherungsnummer.
        /// </summary>
        public string VSNR { get; set; }
    }
}
