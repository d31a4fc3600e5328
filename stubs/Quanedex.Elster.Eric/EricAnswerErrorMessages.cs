// Stand-in for Quanedex.Elster.Eric (EricAnswerErrorMessages): the return codes of the ELSTER server's answer, as
// EricHoleFehlerText/EricGetErrormessagesFromXMLAnswer read them.
using System.Linq;
using System.Xml.Linq;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Status und Fehler aus der Antwort des ELSTER-Servers.
    /// </summary>
    public class EricAnswerErrorMessages
    {
        internal EricAnswerErrorMessages(XDocument antwort)
        {
            var ns = Eric.ElsterNamespace;
            var transferHeader = antwort.Root?.Element(ns + "TransferHeader");
            if (transferHeader == null)
                throw new EricException(EricException.FehlerXml, "Die Antwort enthält keinen TransferHeader.");

            Transferticket = (string)transferHeader.Element(ns + "TransferTicket");
            TransferHeaderStatus = EricRueckgabe.Lese(transferHeader);
            NutzdatenHeaderFehler = new EricNutzdatenHeaderFehler(antwort.Root
                .Elements(ns + "DatenTeil")
                .Elements(ns + "Nutzdatenblock")
                .Elements(ns + "NutzdatenHeader")
                .Select(EricRueckgabe.Lese)
                .Where(x => x != null)
                .ToList());
        }

        /// <summary>
        /// Transferticket der Übermittlung.
        /// </summary>
        public string Transferticket { get; }

        /// <summary>
        /// Rückgabe aus dem TransferHeader.
        /// </summary>
        public EricRueckgabe TransferHeaderStatus { get; }

        /// <summary>
        /// Rückgaben aus den NutzdatenHeadern.
        /// </summary>
        public EricNutzdatenHeaderFehler NutzdatenHeaderFehler { get; }
    }
}
