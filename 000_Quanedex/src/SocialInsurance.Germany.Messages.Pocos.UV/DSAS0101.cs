namespace SocialInsurance.Germany.Messages.Pocos.UV
{
    /// <summary>
    /// Datensatz Anforderung Stammdaten DSAS (Version 01.01) der Unfallversicherung.
    /// </summary>
    public class DSAS0101 : Datensatz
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
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Vorgangs-ID.
        /// </summary>
        public string VOID { get; set; }

        /// <summary>
        /// Laufende Nummer.
        /// </summary>
        public int? LFDNR { get; set; }

        /// <summary>
        /// Datenbaustein DBFU.
        /// </summary>
        public DBFU DBFU { get; set; }
    }
}
