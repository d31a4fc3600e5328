using System.Collections.Generic;
using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBRG - Rentenversicherung / Beschäftigungszeiten.
    /// </summary>
    public class DBRG : Datenbaustein
    {
        /// <summary>
        /// Die Beschäftigungszeiten.
        /// </summary>
        public IList<DBRG_BESCH> BESCH { get; set; } = new List<DBRG_BESCH>();

        /// <summary>
        /// Anzahl angehaengter datenbausteine.
        /// </summary>
        public int ANRG { get; set; }

        /// <summary>
        /// Betriebsnummer des Arbeitgebers.
        /// </summary>
        public string BBNRAG { get; set; }

        /// <summary>
        /// Betriebsnummer krankenkasse beschaeftigter.
        /// </summary>
        public string BBNRKK { get; set; }

        /// <summary>
        /// Verchlüsselte Beitragsgruppen.
        /// </summary>
        public string BYGR { get; set; }

        /// <summary>
        /// Erforderlich bei Entgeltmeldung Sonst nicht belegt (nur ganzzahlige Beträge, durch 100 teilbar).
        /// </summary>
        public int EG { get; set; }

        /// <summary>
        /// Name1Betrieb.
        /// </summary>
        public string NABE1 { get; set; }

        /// <summary>
        /// Name2Betrieb.
        /// </summary>
        public string NABE2 { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Personen gruppe anlage2.
        /// </summary>
        public int PERSGR { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public int PLZ { get; set; }

        /// <summary>
        /// Pzb.
        /// </summary>
        public string PZB { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }

        /// <summary>
        /// Erforderlich bei Entgeltmeldung "0" = nicht belegt "1" = EURO.
        /// </summary>
        public string WG { get; set; }

        /// <summary>
        /// Anzahl Tage kurzfristig Beschäftigter.
        /// </summary>
        public int ZLTG { get; set; }

        /// <summary>
        /// Beginn des Zeitraums: Format: JJJJMMTT, fehlt bei stundenweiser Meldung (dann verantwortliche Krankenkasse aus BN erkennbar).
        /// </summary>
        public LocalDate ZRBG { get; set; }

        /// <summary>
        /// Zeitraum ende.
        /// </summary>
        public LocalDate ZREN { get; set; }

        /// <summary>
        /// Eine Beschäftigungszeit im Datenbaustein DBRG.
        /// </summary>
        public class DBRG_BESCH
        {
            /// <summary>
            /// Betriebsnummer arbeitgeber.
            /// </summary>
            public string BBNRAGNN { get; set; }

            /// <summary>
            /// Beitragsgruppe anlage1.
            /// </summary>
            public string BYGRNN { get; set; }

            /// <summary>
            /// Endgelt.
            /// </summary>
            public int EGNN { get; set; }

            /// <summary>
            /// Betriebsnummer krankenkasse beschäftigung.
            /// </summary>
            public string EPNRNN { get; set; }

            /// <summary>
            /// Hinweis.
            /// </summary>
            public string HWNN { get; set; }

            /// <summary>
            /// Betriebsname1.
            /// </summary>
            public string NABE1NN { get; set; }

            /// <summary>
            /// Betriebsname2.
            /// </summary>
            public string NABE2NN { get; set; }

            /// <summary>
            /// Ort.
            /// </summary>
            public string ORTNN { get; set; }

            /// <summary>
            /// Personengruppenkennzeichen.
            /// </summary>
            public int PERSGRNN { get; set; }

            /// <summary>
            /// Postleitzahl int.
            /// </summary>
            public int PLZNN { get; set; }

            /// <summary>
            /// Pzb.
            /// </summary>
            public string PZBNN { get; set; }

            /// <summary>
            /// Strasse.
            /// </summary>
            public string STRNN { get; set; }

            /// <summary>
            /// Waehrungskennzeichen.
            /// </summary>
            public string WGNN { get; set; }

            /// <summary>
            /// Anzahl tage eingegangene meldungen.
            /// </summary>
            public int ZLTGNN { get; set; }

            /// <summary>
            /// Zeitraum begin.
            /// </summary>
            public LocalDate ZRBGNN { get; set; }

            /// <summary>
            /// Zeitraum ende.
            /// </summary>
            public LocalDate ZRENNN { get; set; }
        }
    }
}
