using System;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Betriebsdatenpflege DSBD (Version 02).
    /// </summary>
    public class DSBD02 : Datensatz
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
        /// Datenbaustein DBKA.
        /// </summary>
        public DBKA DBKA { get; set; }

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
        /// Betriebsnummer des Betriebstätte.
        /// </summary>
        public string BBNRBS { get; set; }

        /// <summary>
        /// Betriebsnummer krankenkasse beschaeftigter.
        /// </summary>
        public string BBNRKK { get; set; }

        /// <summary>
        /// Betriebsnummer der meldenden Stelle.
        /// </summary>
        public string BBNRME { get; set; }

        /// <summary>
        /// Datensatz ID.
        /// </summary>
        public string DATENSATZID { get; set; }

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
        public int GD { get; set; }

        /// <summary>
        /// Hausnummer.
        /// </summary>
        public string HNR { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBKA vorhanden ist.
        /// </summary>
        public bool MMKA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBTN vorhanden ist.
        /// </summary>
        public bool MMTN { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public int? MODID { get; set; }

        /// <summary>
        /// Name, Teil 1.
        /// </summary>
        public string NAME1 { get; set; }

        /// <summary>
        /// Name, Teil 2.
        /// </summary>
        public string NAME2 { get; set; }

        /// <summary>
        /// Name, Teil 3.
        /// </summary>
        public string NAME3 { get; set; }

        /// <summary>
        /// Name des Ansprechpartners.
        /// </summary>
        public string NAMEAP { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Postleitzahl Postfach.
        /// </summary>
        public string PLZPO { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string PLZZU { get; set; }

        /// <summary>
        /// Postfach.
        /// </summary>
        public string POSTFACH { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public int? PRODID { get; set; }

        /// <summary>
        /// Ruhend Kennzeichen.
        /// </summary>
        public string RUHEND { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }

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
