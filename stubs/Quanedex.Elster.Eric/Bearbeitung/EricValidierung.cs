// Stand-in for Quanedex.Elster.Eric (EricValidierung): EricBearbeiteVorgang with the flag "validieren" only.
using System.Linq;
using System.Xml.Linq;

namespace Quanedex.Elster.Eric.Bearbeitung
{
    /// <summary>
    /// Prüfung eines ELSTER-Dokuments.
    /// </summary>
    public class EricValidierung
    {
        private readonly EricBearbeitung _bearbeitung;
        private readonly XDocument _xml;

        internal EricValidierung(EricBearbeitung bearbeitung, XDocument xml)
        {
            _bearbeitung = bearbeitung;
            _xml = xml;
        }

        /// <summary>
        /// Prüft das Dokument.
        /// </summary>
        /// <returns>Das Ergebnis der Prüfung.</returns>
        public EricBearbeiteVorgang Ausfuehren()
        {
            _bearbeitung.PruefeAktiv();
            var eintraege = Regelpruefung.Pruefe(_xml, _bearbeitung);
            return Regelpruefung.Ergebnis(eintraege);
        }
    }
}
