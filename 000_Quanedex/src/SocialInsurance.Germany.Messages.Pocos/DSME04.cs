using System;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Meldung DSME (Version 04).
    /// </summary>
    public class DSME04 : Datensatz
    {
        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }

        /// <summary>
        /// Grund der Abgabe.
        /// </summary>
        public int GD { get; set; }

        /// <summary>
        /// Versicherungsnummer.
        /// </summary>
        public string VSNR { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBVR vorhanden ist.
        /// </summary>
        public bool MMVR { get; set; }

        /// <summary>
        /// Datenbaustein DBNA.
        /// </summary>
        public DBNA DBNA { get; set; }

        /// <summary>
        /// Datenbaustein DBGB.
        /// </summary>
        public DBGB DBGB { get; set; }

        /// <summary>
        /// Datenbaustein DBAN.
        /// </summary>
        public DBAN DBAN { get; set; }

        /// <summary>
        /// Datenbaustein DBVR.
        /// </summary>
        public DBVR DBVR { get; set; }

        /// <summary>
        /// Datenbaustein DBBM.
        /// </summary>
        public DBBM DBBM { get; set; }

        /// <summary>
        /// Datenbaustein DBEU.
        /// </summary>
        public DBEU DBEU { get; set; }

        /// <summary>
        /// Datenbaustein DBKS.
        /// </summary>
        public DBKS DBKS { get; set; }

        /// <summary>
        /// Datenbaustein DBRG.
        /// </summary>
        public DBRG DBRG { get; set; }

        /// <summary>
        /// Datenbaustein DBSO.
        /// </summary>
        public DBSO DBSO { get; set; }

        /// <summary>
        /// Datenbaustein DBSV.
        /// </summary>
        public DBSV DBSV { get; set; }

        /// <summary>
        /// Datenbaustein DBKV.
        /// </summary>
        public DBKV03 DBKV { get; set; }

        /// <summary>
        /// Datenbaustein DBME.
        /// </summary>
        public DBME04 DBME { get; set; }

        /// <summary>
        /// Datenbaustein DBUV.
        /// </summary>
        public DBUV0301 DBUV { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Absendernummer rentenversicherung.
        /// </summary>
        public string ABSNRV { get; set; }

        /// <summary>
        /// Aktenzeichen krankenkasse.
        /// </summary>
        public string AZKK { get; set; }

        /// <summary>
        /// Aktenzeichen verursacher.
        /// </summary>
        public string AZVU { get; set; }

        /// <summary>
        /// Betriebsnummer abrechnungs stelle.
        /// </summary>
        public string BBNRAS { get; set; }

        /// <summary>
        /// Betriebsnummer krankenkasse beschaeftigter.
        /// </summary>
        public string BBNRKK { get; set; }

        /// <summary>
        /// Betriebsnummer verursacher.
        /// </summary>
        public string BBNRVU { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Status familienangehoerige.
        /// </summary>
        public string KENNZSTA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBAN vorhanden ist.
        /// </summary>
        public bool MMAN { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBEU vorhanden ist.
        /// </summary>
        public bool MMEU { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBGB vorhanden ist.
        /// </summary>
        public bool MMGB { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBKS vorhanden ist.
        /// </summary>
        public bool MMKS { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBKV vorhanden ist.
        /// </summary>
        public bool MMKV { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBME vorhanden ist.
        /// </summary>
        public bool MMME { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBNA vorhanden ist.
        /// </summary>
        public bool MMNA { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBRG vorhanden ist.
        /// </summary>
        public bool MMRG { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBSO vorhanden ist.
        /// </summary>
        public bool MMSO { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBSV vorhanden ist.
        /// </summary>
        public bool MMSV { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBUV vorhanden ist.
        /// </summary>
        public bool MMUV { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public int? MODID { get; set; }

        /// <summary>
        /// Personen gruppe anlage2.
        /// </summary>
        public int PERSGR { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public int? PRODID { get; set; }

        /// <summary>
        /// Staatsangehörigkeit anlage8.
        /// </summary>
        public string SASC { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }

        /// <summary>
        /// Versionsnummer kernpruefung.
        /// </summary>
        public int? VERNRKP { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }
    }
}
