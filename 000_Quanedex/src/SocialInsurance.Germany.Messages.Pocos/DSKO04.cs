using System;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Kommunikation DSKO (Version 04).
    /// </summary>
    public class DSKO04 : Datensatz
    {
        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }

        /// <summary>
        /// Name, Teil 1.
        /// </summary>
        public string NAME1 { get; set; }

        /// <summary>
        /// Betriebsnummer ersteller.
        /// </summary>
        public string ABSNER { get; set; }

        /// <summary>
        /// Anrede des Ansprechpartners (M/W).
        /// </summary>
        public string ANRAP { get; set; }

        /// <summary>
        /// E-Mail-Adresse des Ansprechpartners.
        /// </summary>
        public string EMAILAP { get; set; }

        /// <summary>
        /// Faxnummer des Ansprechpartners.
        /// </summary>
        public string FAXAP { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public int MODID { get; set; }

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
        /// Hausnummer.
        /// </summary>
        public string NR { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string PLZ { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public int PRODID { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }

        /// <summary>
        /// Telefonnummer des Ansprechpartners.
        /// </summary>
        public string TELAP { get; set; }
    }
}
