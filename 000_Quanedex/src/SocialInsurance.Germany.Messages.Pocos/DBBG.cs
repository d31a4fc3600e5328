using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBBG einer Krankenkassenmeldung (Felder wie in Eve.MeldeDaten.Archivdruck.DatenbausteinDbbg ab 2013;
    /// die SV-Tage und die Kennzeichen der Entgelte gibt es erst ab Version 02 des DSKK, in Version 01 bleiben sie leer).
    /// </summary>
    public class DBBG : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen Storno.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Laufendes Gesamtentgelt KV.
        /// </summary>
        public int GAEGKV { get; set; }

        /// <summary>
        /// Laufendes Gesamtentgelt RV.
        /// </summary>
        public int GAEGRV { get; set; }

        /// <summary>
        /// Laufendes Gesamtentgelt ALV.
        /// </summary>
        public int GAEGALV { get; set; }

        /// <summary>
        /// Einmalig gezahltes Entgelt KV.
        /// </summary>
        public int EGAKV { get; set; }

        /// <summary>
        /// Einmalig gezahltes Entgelt RV.
        /// </summary>
        public int EGARV { get; set; }

        /// <summary>
        /// Einmalig gezahltes Entgelt ALV.
        /// </summary>
        public int EGAALV { get; set; }

        /// <summary>
        /// Beginn des Zeitraums.
        /// </summary>
        public LocalDate ZRBG { get; set; }

        /// <summary>
        /// Ende des Zeitraums.
        /// </summary>
        public LocalDate ZREN { get; set; }

        /// <summary>
        /// Kennzeichen Rechtskreis.
        /// </summary>
        public string KENNZRK { get; set; }

        /// <summary>
        /// SV-Tage (Version 02).
        /// </summary>
        public string SVTG { get; set; }

        /// <summary>
        /// Kennzeichen KV laufendes Arbeitsentgelt (Version 02).
        /// </summary>
        public string KENNZKVL { get; set; }

        /// <summary>
        /// Kennzeichen RV laufendes Arbeitsentgelt (Version 02).
        /// </summary>
        public string KENNZRVL { get; set; }

        /// <summary>
        /// Kennzeichen ALV laufendes Arbeitsentgelt (Version 02).
        /// </summary>
        public string KENNZALVL { get; set; }

        /// <summary>
        /// Kennzeichen KV Einmalzahlung (Version 02).
        /// </summary>
        public string KENNZKVE { get; set; }

        /// <summary>
        /// Kennzeichen RV Einmalzahlung (Version 02).
        /// </summary>
        public string KENNZRVE { get; set; }

        /// <summary>
        /// Kennzeichen ALV Einmalzahlung (Version 02).
        /// </summary>
        public string KENNZALVE { get; set; }
    }
}
