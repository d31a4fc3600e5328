using System;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Beitragserhebung DSBE (Version 04).
    /// </summary>
    public class DSBE04 : Datensatz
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
        /// Datenbaustein DBHB.
        /// </summary>
        public DBHB DBHB { get; set; }

        /// <summary>
        /// Datenbaustein DBMI.
        /// </summary>
        public DBMI DBMI { get; set; }

        /// <summary>
        /// Abrechnungsmonat.
        /// </summary>
        public DateTime ABMO { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Aktenzeichen verursacher.
        /// </summary>
        public string AZVU { get; set; }

        /// <summary>
        /// Betriebsnummer abrechnungs stelle.
        /// </summary>
        public string BBNRAS { get; set; }

        /// <summary>
        /// Betriebsnummer versorgung.
        /// </summary>
        public string BBNRBV { get; set; }

        /// <summary>
        /// Betriebsnummer verursacher.
        /// </summary>
        public string BBNRVU { get; set; }

        /// <summary>
        /// Kennzeichen beitragzahlung.
        /// </summary>
        public int BZ { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Einmal entgelt.
        /// </summary>
        public int EGA { get; set; }

        /// <summary>
        /// Bemessung einmal entgelt.
        /// </summary>
        public int EGAB { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Hausnummer.
        /// </summary>
        public string HNR { get; set; }

        /// <summary>
        /// Laufendes entgelt.
        /// </summary>
        public int LGA { get; set; }

        /// <summary>
        /// Ist lga ausschließlich fiktiv.
        /// </summary>
        public bool LGAF { get; set; }

        /// <summary>
        /// Meldevorgang.
        /// </summary>
        public string MEVO { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBHB vorhanden ist.
        /// </summary>
        public bool MMHB { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBMI vorhanden ist.
        /// </summary>
        public bool MMMI { get; set; }

        /// <summary>
        /// Mitgliedsnummer versicherter.
        /// </summary>
        public string MNRBV { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public string MODID { get; set; }

        /// <summary>
        /// Name1Arbeitgeber.
        /// </summary>
        public string NA1 { get; set; }

        /// <summary>
        /// Name2Arbeitgeber.
        /// </summary>
        public string NA2 { get; set; }

        /// <summary>
        /// Name3Arbeitgeber.
        /// </summary>
        public string NA3 { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Pflichtbeitrag.
        /// </summary>
        public int PB { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public int PLZ { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public string PRODID { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }

        /// <summary>
        /// Sv tage.
        /// </summary>
        public int SVTG { get; set; }

        /// <summary>
        /// Datum verarbeitung.
        /// </summary>
        public DateTime? VD { get; set; }

        /// <summary>
        /// Verarbeitungsmonat.
        /// </summary>
        public DateTime VEMO { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNRDS { get; set; }

        /// <summary>
        /// Versionsnummer kernpruefung.
        /// </summary>
        public int? VERNRKP { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Vorzeichen einmal entgelt.
        /// </summary>
        public string VZEGA { get; set; }

        /// <summary>
        /// Vorzeichen bemessung einmal entgelt.
        /// </summary>
        public string VZEGAB { get; set; }

        /// <summary>
        /// Vorzeichen laufendes entgelt.
        /// </summary>
        public string VZLGA { get; set; }

        /// <summary>
        /// Vorzeichen pflichtbeitrag.
        /// </summary>
        public string VZPB { get; set; }

        /// <summary>
        /// Vorzeichen sv tage.
        /// </summary>
        public string VZSVTG { get; set; }
    }
}
