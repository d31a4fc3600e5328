// Stand-in for the ELSTER servers behind ERiC: accepts the deliveries (TransferTicket, EingangsDatum, return codes),
// keeps the processing protocol of each ElsterLohn delivery in a folder and answers the Datenabholung (Anfrage,
// Abholung, Empfangsbestaetigung) from it. The folder is the environment variable QUANEDEX_ERIC_ABLAGE, by default
// "Quanedex.Elster.Eric" in the temp folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Quanedex.Elster.Eric.Bearbeitung;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Annahme und Datenabholung der ELSTER-Server.
    /// </summary>
    internal class Annahmestelle
    {
        private const int CodeOk = 0;
        private const int CodeDateiUnbekannt = 1;

        /// <summary>
        /// Größe, ab der eine Datei zum Download bereitgestellt statt in die Antwort eingebettet wird.
        /// </summary>
        private const int MaximaleEinbettung = 1024 * 1024;

        private static readonly XNamespace Ns = Eric.ElsterNamespace;

        /// <summary>
        /// Ablageordner der Protokolle.
        /// </summary>
        public static string Ablage
        {
            get
            {
                var ordner = Environment.GetEnvironmentVariable("QUANEDEX_ERIC_ABLAGE");
                return string.IsNullOrWhiteSpace(ordner) ? Path.Combine(Path.GetTempPath(), "Quanedex.Elster.Eric") : ordner;
            }
        }

        /// <summary>
        /// Nimmt die geprüfte Lieferung an.
        /// </summary>
        /// <returns>Die Antwort des Servers.</returns>
        public XDocument Empfange(XDocument lieferung, EricBearbeitung bearbeitung)
        {
            var eingang = DateTime.Now;
            var transferTicket = NeueId();
            var antwort = new XDocument(lieferung);
            var transferHeader = antwort.Root.Element(Ns + "TransferHeader");

            transferHeader.Element(Ns + "Vorgang").AddAfterSelf(new XElement(Ns + "TransferTicket", transferTicket));
            transferHeader.Element(Ns + "DatenLieferant").AddAfterSelf(new XElement(Ns + "EingangsDatum", eingang.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)));
            transferHeader.Element(Ns + "Datei").AddAfterSelf(new EricRueckgabe(CodeOk, "Daten wurden erfolgreich angenommen.").ToXml());
            var transportSchluessel = (string)transferHeader.Element(Ns + "Datei").Element(Ns + "TransportSchluessel");

            var bloecke = antwort.Root.Elements(Ns + "DatenTeil").Elements(Ns + "Nutzdatenblock").ToList();
            if (bearbeitung.Verfahren == "ElsterLohn")
                SpeicherProtokoll(transferTicket, bloecke);

            foreach (var block in bloecke)
            {
                var nutzdaten = block.Element(Ns + "Nutzdaten");
                EricRueckgabe rueckgabe;
                switch (bearbeitung.Verfahren)
                {
                    case "ElsterLohn":
                    case "ElsterAnmeldung":
                        nutzdaten.Remove();
                        rueckgabe = new EricRueckgabe(CodeOk, "Daten wurden erfolgreich angenommen.");
                        break;
                    default:
                        rueckgabe = BeantworteDatenabholung(nutzdaten.Element(Ns + "Datenabholung"), transportSchluessel, (string)transferHeader.Element(Ns + "DatenLieferant"));
                        break;
                }
                block.Element(Ns + "NutzdatenHeader").Add(rueckgabe.ToXml());
            }

            return antwort;
        }

        /// <summary>
        /// Verarbeitet die Datensätze der Nutzdatenblöcke einer Lieferung von Lohnsteuerbescheinigungen und legt das
        /// Protokoll der Lieferung ab.
        /// </summary>
        private static void SpeicherProtokoll(string transferTicket, IReadOnlyList<XElement> bloecke)
        {
            var nichtVerarbeitetGesamt = 0;
            var protokollBloecke = new List<XElement>();
            foreach (var block in bloecke)
            {
                var nutzdatenTicket = (string)block.Element(Ns + "NutzdatenHeader").Element(Ns + "NutzdatenTicket");
                var datensaetze = block.Element(Ns + "Nutzdaten").Elements().ToList();
                var protokollBlock = new XElement("Nutzdatenblock", new XAttribute("ticket", nutzdatenTicket));
                var nichtVerarbeitet = 0;
                for (var index = 0; index < datensaetze.Count; index++)
                {
                    if (datensaetze.Take(index).Any(x => XNode.DeepEquals(x, datensaetze[index])))
                    {
                        nichtVerarbeitet++;
                        protokollBlock.Add(new XElement("NdSFehler",
                            new XAttribute("fehlerNummer", "S0402"),
                            new XAttribute("fehlerText", $"Der Datensatz {index + 1} ({datensaetze[index].Name.LocalName}) ist im Nutzdatenblock mehrfach enthalten und wurde nicht verarbeitet.")));
                    }
                }
                protokollBlock.Add(
                    new XAttribute("verarbeiteteNdS", datensaetze.Count - nichtVerarbeitet),
                    new XAttribute("nichtverarbeiteteNdS", nichtVerarbeitet));
                protokollBloecke.Add(protokollBlock);
                nichtVerarbeitetGesamt += nichtVerarbeitet;
            }

            var protokoll = new XDocument(new XElement("Protokoll",
                new XAttribute("version", "6"),
                new XElement("DatenTeil",
                    new XAttribute("code", nichtVerarbeitetGesamt == 0 ? "1" : "2"),
                    protokollBloecke)));

            var ordner = Path.Combine(Ablage, transferTicket);
            Directory.CreateDirectory(ordner);
            protokoll.Save(Path.Combine(ordner, NeueId() + ".xml"));
        }

        /// <summary>
        /// Beantwortet eine Anfrage, Abholung oder Empfangsbestätigung der Datenabholung, indem die Nutzdaten durch die Antwort ersetzt werden.
        /// </summary>
        private static EricRueckgabe BeantworteDatenabholung(XElement datenabholung, string transportSchluessel, string datenLieferant)
        {
            var auftrag = datenabholung.Elements().Single(x => x.Name == Ns + "Anfrage" || x.Name == Ns + "Abholung" || x.Name == Ns + "Empfangsbestaetigung");
            var id = (string)auftrag.Attribute("id");

            if (auftrag.Name == Ns + "Anfrage")
            {
                var lieferticket = (string)auftrag.Attribute("lieferticket");
                var ordner = lieferticket == null
                    ? Directory.Exists(Ablage) ? Directory.GetDirectories(Ablage) : new string[0]
                    : new[] { Path.Combine(Ablage, lieferticket) };
                auftrag.RemoveNodes();
                auftrag.Add(ordner.Where(Directory.Exists)
                    .SelectMany(x => Directory.GetFiles(x, "*.xml"))
                    .OrderBy(File.GetCreationTimeUtc)
                    .Select(x => new XElement(Ns + "Id", Path.GetFileNameWithoutExtension(x))));
                return new EricRueckgabe(CodeOk, $"{auftrag.Elements().Count()} Datei(en) zur Abholung bereit.");
            }

            var datei = FindeDatei(id);
            if (datei == null)
                return new EricRueckgabe(CodeDateiUnbekannt, $"Die Datei mit der ID {id} ist nicht zur Abholung bereit.");

            if (auftrag.Name == Ns + "Empfangsbestaetigung")
            {
                File.Delete(datei);
                return new EricRueckgabe(CodeOk, $"Der Empfang der Datei {id} wurde bestätigt.");
            }

            var inhalt = File.ReadAllText(datei);
            auftrag.RemoveNodes();
            if (transportSchluessel != null && inhalt.Length <= MaximaleEinbettung)
            {
                auftrag.Add(new XElement(Ns + "Daten", Transportverschluesselung.Verschluessele(Convert.FromBase64String(transportSchluessel), inhalt)));
            }
            else
            {
                auftrag.Add(new XElement(Ns + "Download",
                    new XElement(Ns + "Url", new Uri(datei).AbsoluteUri),
                    new XElement(Ns + "Benutzer", datenLieferant),
                    new XElement(Ns + "Passwort", NeueId())));
            }
            return new EricRueckgabe(CodeOk, $"Die Datei {id} wird bereitgestellt.");
        }

        private static string FindeDatei(string id)
        {
            if (!Directory.Exists(Ablage) || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            return Directory.GetDirectories(Ablage)
                .Select(x => Path.Combine(x, id + ".xml"))
                .FirstOrDefault(File.Exists);
        }

        private static string NeueId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
