using System;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Betriebsdatenpflege DSBD (Version 03).
    /// </summary>
    public class DSBD03 : Datensatz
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
        /// Datenbaustein DBTN.
        /// </summary>
        public DBTN DBTN { get; set; }

        /// <summary>
        /// Datenbaustein DBPA.
        /// </summary>
        public DBPA DBPA { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Anrede des Ansprechpartners (M/W).
        /// </summary>
        public string ANRAP { get; set; }

        /// <summary>
        /// Aktenzeichen verursacher.
        /// </summary>
        public string AZVU { get; set; }

        /// <summary>
        /// Betriebsnummer abrechnungs stelle.
        /// </summary>
        public string BBNRAS { get; set; }

        /// <summary>
        /// Betriebsnummer beschaeftigungsbetrieb.
        /// </summary>
        public string BBNRBB { get; set; }

        /// <summary>
        /// Datensatz ID.
        /// </summary>
        public string DATENSATZID { get; set; }

        /// <summary>
        /// Datum ergebnis.
        /// </summary>
        public DateTime? DTEREIGNIS { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// E-Mail-Adresse des Ansprechpartners.
        /// </summary>
        public string EMAILAP { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Faxnummer des Ansprechpartners.
        /// </summary>
        public string FAXAP { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Grund der Abgabe.
        /// </summary>
        public int? GD { get; set; }

        /// <summary>
        /// Hausnummer.
        /// </summary>
        public string HNRBB { get; set; }

        /// <summary>
        /// Kennzeichen anschriftaenderung.
        /// </summary>
        public bool KENNZANSCHRIFT { get; set; }

        /// <summary>
        /// Kennzeichen ansrechpartneraenderung.
        /// </summary>
        public bool KENNZANSPRECH { get; set; }

        /// <summary>
        /// Beendigungskennzeichen.
        /// </summary>
        public string KENNZEND { get; set; }

        /// <summary>
        /// Kennzeichen namensaenderung.
        /// </summary>
        public bool KENNZNAME { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBPA vorhanden ist.
        /// </summary>
        public bool MMPA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBTN vorhanden ist.
        /// </summary>
        public bool MMTN { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public int? MODID { get; set; }

        /// <summary>
        /// Name des Ansprechpartners.
        /// </summary>
        public string NAMEAP { get; set; }

        /// <summary>
        /// Name beschaeftigungsbetrieb1.
        /// </summary>
        public string NAMEBB1 { get; set; }

        /// <summary>
        /// Name beschaeftigungsbetrieb2.
        /// </summary>
        public string NAMEBB2 { get; set; }

        /// <summary>
        /// Name beschaeftigungsbetrieb3.
        /// </summary>
        public string NAMEBB3 { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORTBB { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string PLZBB { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public int? PRODID { get; set; }

        /// <summary>
        /// Strasse.
        /// </summary>
        public string STRBB { get; set; }

        /// <summary>
        /// Telefonnummer des Ansprechpartners.
        /// </summary>
        public string TELAP { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Wirtschaftsunterklasse WZ2008.
        /// </summary>
        public string WUKL { get; set; }
    }
}
