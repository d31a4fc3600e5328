using System;
using System.Collections.Generic;

namespace SocialInsurance.Germany.Messages.Pocos.UV
{
    /// <summary>
    /// Datensatz Lohnnachweis DSLN (Version 01.01) der Unfallversicherung.
    /// </summary>
    public class DSLN0101 : Datensatz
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
        /// Meldejahr.
        /// </summary>
        public int JAHR { get; set; }

        /// <summary>
        /// Mitgliedsnummer.
        /// </summary>
        public string MNR { get; set; }

        /// <summary>
        /// Laufende Nummer.
        /// </summary>
        public int? LFDNR { get; set; }

        /// <summary>
        /// Datenbaustein DBAP.
        /// </summary>
        public DBAP01 DBAP { get; set; }

        /// <summary>
        /// Datenbaustein DBFU.
        /// </summary>
        public DBFU DBFU { get; set; }

        /// <summary>
        /// Die Angaben je Gefahrtarifstelle.
        /// </summary>
        public IList<UVInfo> UV { get; set; } = new List<UVInfo>();

        /// <summary>
        /// Anzahl angehaengter datenbausteine.
        /// </summary>
        public int ANUV { get; set; }

        /// <summary>
        /// Anzahl versicherte.
        /// </summary>
        public int ANZVERS { get; set; }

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
        /// Betriebsnr lohnbetrieb.
        /// </summary>
        public string BBNRLB { get; set; }

        /// <summary>
        /// Betriebsnummer uv traeger.
        /// </summary>
        public string BBNRUV { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Gibt an, dass eine frühere Meldung storniert wird.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Meldegrund.
        /// </summary>
        public string MDGRUND { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBAP vorhanden ist.
        /// </summary>
        public bool MMDBAP { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBFU vorhanden ist.
        /// </summary>
        public bool MMFU { get; set; }

        /// <summary>
        /// Software modifikation stand id.
        /// </summary>
        public int MODID { get; set; }

        /// <summary>
        /// Neben version.
        /// </summary>
        public int? NEVERNR { get; set; }

        /// <summary>
        /// Pin.
        /// </summary>
        public int PIN { get; set; }

        /// <summary>
        /// Software produkt id.
        /// </summary>
        public int PRODID { get; set; }

        /// <summary>
        /// Abgabegrund.
        /// </summary>
        public string UVGRUND { get; set; }

        /// <summary>
        /// Versionsnummer kern pruefung.
        /// </summary>
        public int? VERNRDSLN { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNRLN { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Vorgangs-ID.
        /// </summary>
        public string VOID { get; set; }

        /// <summary>
        /// Angaben zu einer Gefahrtarifstelle im Lohnnachweis.
        /// </summary>
        public class UVInfo
        {
            /// <summary>
            /// Betriebsnummer des Unfallversicherungsträgers.
            /// </summary>
            public string BBNRGT { get; set; }

            /// <summary>
            /// Gefahrtarifstelle.
            /// </summary>
            public string GTST { get; set; }

            /// <summary>
            /// Anzahl der versicherten bei der gefahrenstelle.
            /// </summary>
            public int ANZVERSGTST { get; set; }

            /// <summary>
            /// Summe der arbeitsstunden bei der gefahrenstelle im monat.
            /// </summary>
            public long ARBSTDSUMM { get; set; }

            /// <summary>
            /// Summe des entgeltes bei der gefahrenstelle.
            /// </summary>
            public long UVEGSUMM { get; set; }
        }
    }
}
