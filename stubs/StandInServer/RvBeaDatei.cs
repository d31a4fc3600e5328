// Stand-in for the processing of an A1 application (DSRV or a health insurer) and of an rvBEA registration (DSRV), both XML:
// checks that the Vorlaufsatz names the sender and the office, and builds the answer from the request: an A1 approval (A104)
// for the Datensatz_ID and insurance number of each application (a refusal when that number is no insurance number), and for
// a registration a processing result (A133) that forwards it under its Dateifolgenummer and Datensatz_IDs.
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace StandInServer
{
    public sealed class RvBeaDatei : IMeldedatei
    {
        private readonly XElement _vorlauf;
        private readonly XElement[] _antraege;
        private readonly string[] _ids;

        public RvBeaDatei(XElement wurzel, string absender, bool mitRegistrierung)
        {
            _vorlauf = Kind(wurzel, "Vorlaufsatz") ?? throw new FormatException("Die XML-Datei hat keinen Vorlaufsatz.");
            _antraege = wurzel.Elements().Where(x => Ist(x, "A1AntragEntsendung")).ToArray();
            _ids = wurzel.Descendants().Where(x => Ist(x, "Datensatz_ID")).Select(x => x.Value.Trim()).ToArray();
            var registrierung = Ist(wurzel, "Registrierung") || Wert(_vorlauf, "Verfahrensmerkmal") == "Registrierung";
            Verfahren = _antraege.Length != 0 ? "A1" : registrierung && mitRegistrierung ? "RvBEA" : null;
            if (Verfahren == null)
                throw new FormatException(mitRegistrierung ? "Die XML-Datei ist kein A1-Antrag und keine rvBEA-Registrierung." : "Die XML-Datei ist kein A1-Antrag.");
            if (Wert(_vorlauf, "Absendernummer") != absender)
                throw new FormatException($"Der Vorlaufsatz nennt nicht den Absender {absender}.");
        }

        /// <summary>The product's procedure of the request ("A1" or "RvBEA"), under which the answer is queried.</summary>
        public string Verfahren { get; }

        public string Empfaenger => Wert(_vorlauf, "Empfaengernummer");

        /// <summary>The answer's file name: the answer's code (A104, A133) and the request's number.</summary>
        public string Antwortname(string name) => name.Substring(0, 1) + Antwortkuerzel + name.Substring(name.Length - 7);

        public override string ToString() => $"{Verfahren}, Datensatz_ID {string.Join(" ", _ids)}";

        public byte[] Verarbeitungsergebnis(out int fehler)
        {
            var absender = Wert(_vorlauf, "Absendernummer");
            var antwort = new XElement(Antwortkuerzel, new XElement("Vorlaufsatz", new XElement("Verfahrensmerkmal", Antwortkuerzel),
                new XElement("Absendernummer", Empfaenger), new XElement("Empfaengernummer", absender),
                new XElement("Datum_Erstellung", DateTime.Today.ToString("yyyy-MM-dd")), new XElement("Dateifolgenummer", Wert(_vorlauf, "Dateifolgenummer"))));
            fehler = 0;
            foreach (var antrag in _antraege)
            {
                var vsnr = antrag.Descendants().FirstOrDefault(x => Ist(x, "Vsnr"))?.Value.Trim() ?? string.Empty;
                var bewilligt = Meldedatei.IstVersicherungsnummer(vsnr);
                fehler += bewilligt ? 0 : 1;
                antwort.Add(new XElement(bewilligt ? "A1Bewilligung" : "A1Ablehnung",
                    new XElement("Steuerungsdaten", new XElement("Absendernummer", Empfaenger), new XElement("Empfaengernummer", absender)),
                    new XElement("Angaben_Arbeitgeber", new XElement("Datensatz_ID_Ursprungsmeldung", Wert(Kind(antrag, "Steuerungsdaten"), "Datensatz_ID")), new XElement("Vsnr", vsnr))));
            }

            if (Verfahren == "RvBEA")
                antwort.Add(new XElement("Verarbeitungsergebnis", new XElement("Weiterleitungsbestaetigung",
                    new XElement("Dateifolgenummer_Original", Wert(_vorlauf, "Dateifolgenummer")), _ids.Select(x => new XElement("Datensatz_ID", x)))));
            return new UTF8Encoding(false).GetBytes(antwort.ToString());
        }

        private string Antwortkuerzel => Verfahren == "A1" ? "A104" : "A133";

        private static bool Ist(XElement element, string name) => string.Equals(element.Name.LocalName.Replace("_", ""), name.Replace("_", ""), StringComparison.OrdinalIgnoreCase);

        private static XElement Kind(XElement element, string name) => element?.Elements().FirstOrDefault(x => Ist(x, name));

        private static string Wert(XElement element, string name) => Kind(element, name)?.Value.Trim();
    }
}
