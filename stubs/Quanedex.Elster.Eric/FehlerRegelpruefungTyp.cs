// Stand-in for Quanedex.Elster.Eric (FehlerRegelpruefungTyp): a rule violation in the EricBearbeiteVorgang result.
namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Verletzung einer Prüfregel.
    /// </summary>
    public class FehlerRegelpruefungTyp
    {
        /// <summary>
        /// Nutzdatenticket des betroffenen Nutzdatenblocks.
        /// </summary>
        public string Nutzdatenticket { get; set; }

        /// <summary>
        /// Feld, bei dem die Regelverletzung festgestellt wurde, sonst <c>[NICHT_ANWENDBAR]</c>.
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
        /// Eindeutige Fehler-ID.
        /// </summary>
        public string FachlicheFehlerId { get; set; }

        /// <summary>
        /// Fehlertext.
        /// </summary>
        public string Text { get; set; }
    }
}
