// Stand-in for Quanedex.Elster.Eric (HinweisTyp): a hint in the EricBearbeiteVorgang result.
namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Hinweis einer Prüfregel.
    /// </summary>
    public class HinweisTyp
    {
        /// <summary>
        /// Nutzdatenticket des betroffenen Nutzdatenblocks.
        /// </summary>
        public string Nutzdatenticket { get; set; }

        /// <summary>
        /// Feld, auf das sich der Hinweis bezieht, sonst <c>[NICHT_ANWENDBAR]</c>.
        /// </summary>
        public string Feldidentifikator { get; set; }

        /// <summary>
        /// Mehrfachzeilenindex (-1, wenn nicht zutreffend).
        /// </summary>
        public string Mehrfachzeilenindex { get; set; }

        /// <summary>
        /// Laufender Index des Vordrucks (-1, wenn nicht zutreffend).
        /// </summary>
        public string LfdNrVordruck { get; set; }

        /// <summary>
        /// Untersachbereich.
        /// </summary>
        public string Untersachbereich { get; set; }

        /// <summary>
        /// Kennnummer der betroffenen ELStAM-Datensätze.
        /// </summary>
        public string PrivateKennnummer { get; set; }

        /// <summary>
        /// Name der Prüfregel.
        /// </summary>
        public string RegelName { get; set; }

        /// <summary>
        /// Eindeutige Hinweis-ID.
        /// </summary>
        public string FachlicheHinweisId { get; set; }

        /// <summary>
        /// Hinweistext.
        /// </summary>
        public string Text { get; set; }
    }
}
