using System.Collections.Generic;
using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.UV
{
    /// <summary>
    /// Datensatz Stammdaten DSSD (Version 01) der Unfallversicherung.
    /// </summary>
    public class DSSD01 : Datensatz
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
        /// Vorgangs-ID.
        /// </summary>
        public string VOID { get; set; }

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
        /// Beitragsmaßstab.
        /// </summary>
        public int? BEITRAG { get; set; }

        /// <summary>
        /// Beginn der Gültigkeit der Mitgliedsnummer.
        /// </summary>
        public LocalDate MNRGVON { get; set; }

        /// <summary>
        /// Ende der Gültigkeit der Mitgliedsnummer.
        /// </summary>
        public LocalDate MNRGBIS { get; set; }

        /// <summary>
        /// Die Gefahrtarifstellen des Mitglieds.
        /// </summary>
        public IList<DBGT> GTST { get; set; } = new List<DBGT>();
    }
}
