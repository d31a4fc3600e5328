// Stand-in for Quanedex.Elster.Eric (ErgebnisVersand): the result of sending with EricBearbeiteVorgang: the check result
// and the ELSTER server's answer.
using System.Xml.Linq;

namespace Quanedex.Elster.Eric.Bearbeitung
{
    /// <summary>
    /// Ergebnis eines Versands.
    /// </summary>
    public class ErgebnisVersand
    {
        internal ErgebnisVersand(EricBearbeiteVorgang ergebnis, XDocument antwort)
        {
            Ergebnis = ergebnis;
            Antwort = antwort;
        }

        /// <summary>
        /// Ergebnis der Prüfung.
        /// </summary>
        public EricBearbeiteVorgang Ergebnis { get; }

        /// <summary>
        /// Antwort des ELSTER-Servers (<c>null</c>, wenn wegen Prüffehlern nicht versendet wurde).
        /// </summary>
        public XDocument Antwort { get; }

        /// <summary>
        /// Antwort des ELSTER-Servers als Text.
        /// </summary>
        public string AntwortText => Antwort?.ToString();

        /// <summary>
        /// Liest Status und Fehler aus der Antwort des ELSTER-Servers.
        /// </summary>
        public EricAnswerErrorMessages GetErrorMessages()
        {
            if (Antwort == null)
                throw new EricException(EricException.FehlerXml, "Es liegt keine Antwort des ELSTER-Servers vor.");
            return new EricAnswerErrorMessages(Antwort);
        }
    }
}
