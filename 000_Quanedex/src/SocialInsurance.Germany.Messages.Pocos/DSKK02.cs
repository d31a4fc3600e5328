using System;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Krankenkassenmeldung DSKK (Version 02).
    /// </summary>
    public class DSKK02 : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string BBNRAB { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string BBNREP { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Aktenzeichen der Krankenkasse.
        /// </summary>
        public string AZKK { get; set; }

        /// <summary>
        /// Betriebsnummer der Abrechnungsstelle.
        /// </summary>
        public string BBNRAS { get; set; }

        /// <summary>
        /// Abgabegrund.
        /// </summary>
        public int GD { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBMM vorhanden ist.
        /// </summary>
        public bool MMMM { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBBG vorhanden ist.
        /// </summary>
        public bool MMMG { get; set; }

        /// <summary>
        /// Datenbaustein DBMM.
        /// </summary>
        public DBMM DBMM { get; set; }

        /// <summary>
        /// Datenbaustein DBBG.
        /// </summary>
        public DBBG DBBG { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }

        /// <summary>
        /// Betriebsnummer des Arbeitgebers.
        /// </summary>
        public string BBNRAG { get; set; }

        /// <summary>
        /// Versicherungsnummer.
        /// </summary>
        public string VSNR { get; set; }

        /// <summary>
        /// Aktenzeichen des Arbeitgebers (Personalnummer).
        /// </summary>
        public string AZAG { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBNA vorhanden ist.
        /// </summary>
        public bool MMNA { get; set; }

        /// <summary>
        /// Datenbaustein DBNA.
        /// </summary>
        public DBNA DBNA { get; set; }
    }
}
