using System;

namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datensatz Rückmeldung AAG DSRA (Version 02).
    /// </summary>
    public class DSRA02 : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Gibt an, dass der Datensatz Fehler enthält.
        /// </summary>
        public bool FEKZ { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Betriebsnummer des Arbeitgebers.
        /// </summary>
        public string BBNRAG { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Grund der Abgabe.
        /// </summary>
        public int GD { get; set; }

        /// <summary>
        /// Versicherungsnummer.
        /// </summary>
        public string VSNR { get; set; }

        /// <summary>
        /// Aktenzeichen des Arbeitgebers (Personalnummer).
        /// </summary>
        public string AZAG { get; set; }

        /// <summary>
        /// Gibt an, dass eine frühere Meldung storniert wird.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBNA vorhanden ist.
        /// </summary>
        public bool MMNA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBAP vorhanden ist.
        /// </summary>
        public bool MMAP { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBRM vorhanden ist.
        /// </summary>
        public bool MMRM { get; set; }

        /// <summary>
        /// Datenbaustein DBNA.
        /// </summary>
        public DBNA DBNA { get; set; }

        /// <summary>
        /// Datenbaustein DBAP.
        /// </summary>
        public DBAP01 DBAP { get; set; }

        /// <summary>
        /// Datenbaustein DBRA.
        /// </summary>
        public DBRA02 DBRA { get; set; }
    }
}
