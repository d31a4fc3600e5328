// Stand-in for Quanedex.Elster.Eric (EricVersand): EricBearbeiteVorgang with the flags "validieren" and "senden": checks
// the document and hands it to the stand-in of the ELSTER server (Annahmestelle).
using System.Linq;
using System.Xml.Linq;

namespace Quanedex.Elster.Eric.Bearbeitung
{
    /// <summary>
    /// Prüfung und Versand eines ELSTER-Dokuments.
    /// </summary>
    public class EricVersand
    {
        private readonly EricBearbeitung _bearbeitung;
        private readonly XDocument _xml;
        private readonly EricVerschluesselungsParameter _verschluesselungsParameter;

        internal EricVersand(EricBearbeitung bearbeitung, XDocument xml, EricVerschluesselungsParameter verschluesselungsParameter)
        {
            _bearbeitung = bearbeitung;
            _xml = xml;
            _verschluesselungsParameter = verschluesselungsParameter;
        }

        /// <summary>
        /// Prüft das Dokument und versendet es, wenn die Prüfung keine Fehler ergibt.
        /// </summary>
        /// <returns>Prüfergebnis und Antwort des ELSTER-Servers.</returns>
        public ErgebnisVersand Ausfuehren()
        {
            _bearbeitung.PruefeAktiv();
            var eintraege = Regelpruefung.Pruefe(_xml, _bearbeitung);

            var ns = Eric.ElsterNamespace;
            var transferHeader = _xml?.Root?.Element(ns + "TransferHeader");
            if (transferHeader == null)
            {
                eintraege.Add(Regelpruefung.Fehler("S0100", "TransferHeaderVorhanden", "TransferHeader", null, "Für den Versand fehlt der TransferHeader."));
            }
            else if ((string)transferHeader.Element(ns + "Vorgang") != "send-NoSig")
            {
                if (_verschluesselungsParameter == null)
                    throw new EricException(EricException.FehlerParameter, "Für den Vorgang mit Authentifizierung fehlt das Zertifikat.");
                _verschluesselungsParameter.Pruefe();
            }

            if (eintraege.OfType<FehlerRegelpruefungTyp>().Any())
                return new ErgebnisVersand(Regelpruefung.Ergebnis(eintraege), null);

            var antwort = new Annahmestelle().Empfange(_xml, _bearbeitung);
            return new ErgebnisVersand(Regelpruefung.Ergebnis(eintraege), antwort);
        }
    }
}
