// Stand-in for Quanedex.Elster.Eric: the plausibility checks of ERiC, reduced to the structure of the ELSTER documents
// that the callers build (TransferHeader, Nutzdatenblöcke and the content of each data type).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quanedex.Elster.Eric.Bearbeitung;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Prüfregeln für ELSTER-Dokumente.
    /// </summary>
    internal static class Regelpruefung
    {
        private const string NichtAnwendbar = "[NICHT_ANWENDBAR]";

        /// <summary>
        /// Prüft das Dokument für die Bearbeitung.
        /// </summary>
        /// <returns>Die Regelverletzungen (<see cref="FehlerRegelpruefungTyp"/>) und Hinweise (<see cref="HinweisTyp"/>).</returns>
        public static List<object> Pruefe(XDocument xml, EricBearbeitung bearbeitung)
        {
            var ns = Eric.ElsterNamespace;
            var eintraege = new List<object>();

            if (xml?.Root == null || xml.Root.Name != ns + "Elster")
            {
                eintraege.Add(Fehler("S0001", "ElsterDokument", null, null, "Das Dokument ist kein ELSTER-Dokument (Element Elster im Namensraum " + ns.NamespaceName + ")."));
                return eintraege;
            }

            var transferHeader = xml.Root.Element(ns + "TransferHeader");
            if (transferHeader != null)
            {
                if ((string)transferHeader.Element(ns + "Verfahren") != bearbeitung.Verfahren)
                    eintraege.Add(Fehler("S0101", "TransferHeaderVerfahren", "Verfahren", null, $"Das Verfahren muss {bearbeitung.Verfahren} sein."));
                if ((string)transferHeader.Element(ns + "DatenArt") != bearbeitung.DatenArt)
                    eintraege.Add(Fehler("S0102", "TransferHeaderDatenArt", "DatenArt", null, $"Die Datenart muss {bearbeitung.DatenArt} sein."));
            }

            var bloecke = xml.Root.Elements(ns + "DatenTeil").Elements(ns + "Nutzdatenblock").ToList();
            if (bloecke.Count == 0)
            {
                eintraege.Add(Fehler("S0002", "NutzdatenblockVorhanden", "DatenTeil", null, "Der DatenTeil enthält keinen Nutzdatenblock."));
                return eintraege;
            }

            var tickets = new HashSet<string>();
            foreach (var block in bloecke)
            {
                var header = block.Element(ns + "NutzdatenHeader");
                var ticket = (string)header?.Element(ns + "NutzdatenTicket");
                if (string.IsNullOrWhiteSpace(ticket))
                    eintraege.Add(Fehler("S0201", "NutzdatenTicketVorhanden", "NutzdatenTicket", null, "Im NutzdatenHeader fehlt das NutzdatenTicket."));
                else if (!tickets.Add(ticket))
                    eintraege.Add(Fehler("S0202", "NutzdatenTicketEindeutig", "NutzdatenTicket", ticket, $"Das NutzdatenTicket {ticket} ist in der Lieferung mehrfach vergeben."));

                var empfaenger = header?.Element(ns + "Empfaenger");
                if (string.IsNullOrWhiteSpace((string)empfaenger) || string.IsNullOrWhiteSpace((string)empfaenger.Attribute("id")))
                    eintraege.Add(Fehler("S0203", "EmpfaengerVorhanden", "Empfaenger", ticket, "Im NutzdatenHeader fehlt der Empfänger mit Art (id) und Kennung."));
                if (string.IsNullOrWhiteSpace((string)header?.Element(ns + "Hersteller")?.Element(ns + "ProduktName")))
                    eintraege.Add(Fehler("S0204", "HerstellerVorhanden", "ProduktName", ticket, "Im NutzdatenHeader fehlt der Produktname des Herstellers."));

                var nutzdaten = block.Element(ns + "Nutzdaten");
                if (nutzdaten == null || !nutzdaten.HasElements)
                {
                    eintraege.Add(Fehler("S0205", "NutzdatenVorhanden", "Nutzdaten", ticket, "Der Nutzdatenblock enthält keine Nutzdaten."));
                    continue;
                }

                switch (bearbeitung.Verfahren)
                {
                    case "ElsterAnmeldung":
                        PruefeAnmeldung(nutzdaten, ticket, bearbeitung.Jahr.Value, eintraege);
                        break;
                    case "ElsterLohn":
                        PruefeLohn(nutzdaten, ticket, eintraege);
                        break;
                    default:
                        PruefeDatenabholung(nutzdaten, ticket, eintraege);
                        break;
                }
            }

            return eintraege;
        }

        private static void PruefeAnmeldung(XElement nutzdaten, string ticket, int jahr, List<object> eintraege)
        {
            var ns = Eric.ElsterNamespace;
            var anmeldung = nutzdaten.Element(ns + "Anmeldungssteuern");
            if (anmeldung == null)
            {
                eintraege.Add(Fehler("S0301", "AnmeldungssteuernVorhanden", "Anmeldungssteuern", ticket, "Die Nutzdaten enthalten keine Anmeldungssteuern."));
                return;
            }
            var version = (string)anmeldung.Attribute("version");
            if (version == null || !version.StartsWith(jahr.ToString(), StringComparison.Ordinal))
                eintraege.Add(Fehler("S0302", "AnmeldungssteuernVersion", "version", ticket, $"Die Version der Anmeldungssteuern ({version}) passt nicht zur Datenart LStA_{jahr}."));
            var art = (string)anmeldung.Attribute("art");
            if (art != null && art != "LStA")
                eintraege.Add(Fehler("S0303", "AnmeldungssteuernArt", "art", ticket, $"Die Art der Anmeldungssteuern ({art}) muss LStA sein."));
            if (string.IsNullOrWhiteSpace((string)anmeldung.Element(ns + "DatenLieferant")?.Element(ns + "Name")))
                eintraege.Add(Fehler("S0304", "DatenLieferantName", "Name", ticket, "In den Anmeldungssteuern fehlt der Name des Datenlieferanten."));
            if (anmeldung.Element(ns + "Steuerfall") == null)
                eintraege.Add(Fehler("S0305", "SteuerfallVorhanden", "Steuerfall", ticket, "Die Anmeldungssteuern enthalten keinen Steuerfall."));
        }

        private static void PruefeLohn(XElement nutzdaten, string ticket, List<object> eintraege)
        {
            var datensaetze = nutzdaten.Elements().ToList();
            for (var index = 0; index < datensaetze.Count; index++)
            {
                var datensatz = datensaetze[index];
                if (!datensatz.HasElements)
                {
                    eintraege.Add(Fehler("S0401", "DatensatzInhalt", datensatz.Name.LocalName, ticket, $"Der Datensatz {index + 1} ({datensatz.Name.LocalName}) ist leer.", index));
                }
                else if (datensaetze.Take(index).Any(x => XNode.DeepEquals(x, datensatz)))
                {
                    eintraege.Add(Hinweis("S0402", "DatensatzEindeutig", datensatz.Name.LocalName, ticket, $"Der Datensatz {index + 1} ({datensatz.Name.LocalName}) ist im Nutzdatenblock mehrfach enthalten und wird nicht verarbeitet.", index));
                }
            }
        }

        private static void PruefeDatenabholung(XElement nutzdaten, string ticket, List<object> eintraege)
        {
            var ns = Eric.ElsterNamespace;
            var datenabholung = nutzdaten.Element(ns + "Datenabholung");
            var auftraege = datenabholung?.Elements().Where(x => x.Name == ns + "Anfrage" || x.Name == ns + "Abholung" || x.Name == ns + "Empfangsbestaetigung").ToList();
            if (auftraege == null || auftraege.Count != 1)
            {
                eintraege.Add(Fehler("S0501", "DatenabholungAuftrag", "Datenabholung", ticket, "Die Datenabholung muss genau eine Anfrage, Abholung oder Empfangsbestätigung enthalten."));
                return;
            }

            var auftrag = auftraege[0];
            if (auftrag.Name == ns + "Anfrage")
            {
                if ((string)auftrag.Attribute("einschraenkung") == "transfertickets" && string.IsNullOrWhiteSpace((string)auftrag.Attribute("lieferticket")))
                    eintraege.Add(Fehler("S0502", "AnfrageLieferticket", "lieferticket", ticket, "Für die Einschränkung auf Transfertickets fehlt das Lieferticket."));
            }
            else if (string.IsNullOrWhiteSpace((string)auftrag.Attribute("id")))
            {
                eintraege.Add(Fehler("S0503", "DatenabholungId", "id", ticket, $"Für {auftrag.Name.LocalName} fehlt die ID der Datei."));
            }
        }

        /// <summary>
        /// Erstellt das Ergebnis der Bearbeitung: bei fehlerfreier Prüfung mit dem Erfolg vor den Hinweisen.
        /// </summary>
        public static EricBearbeiteVorgang Ergebnis(List<object> eintraege)
        {
            if (eintraege.OfType<FehlerRegelpruefungTyp>().Any())
                return new EricBearbeiteVorgang(eintraege.ToArray());

            return new EricBearbeiteVorgang(new object[] { new ErfolgTyp() }.Concat(eintraege).ToArray());
        }

        /// <summary>
        /// Erstellt eine Regelverletzung.
        /// </summary>
        public static FehlerRegelpruefungTyp Fehler(string id, string regel, string feld, string ticket, string text, int vordruck = -1)
        {
            return new FehlerRegelpruefungTyp
            {
                FachlicheFehlerId = id,
                RegelName = regel,
                Feldidentifikator = feld ?? NichtAnwendbar,
                Nutzdatenticket = ticket,
                LfdNrVordruck = vordruck.ToString(),
                Mehrfachzeilenindex = "-1",
                Text = text
            };
        }

        /// <summary>
        /// Erstellt einen Hinweis.
        /// </summary>
        public static HinweisTyp Hinweis(string id, string regel, string feld, string ticket, string text, int vordruck = -1)
        {
            return new HinweisTyp
            {
                FachlicheHinweisId = id,
                RegelName = regel,
                Feldidentifikator = feld ?? NichtAnwendbar,
                Nutzdatenticket = ticket,
                LfdNrVordruck = vordruck.ToString(),
                Mehrfachzeilenindex = "-1",
                Text = text
            };
        }
    }
}
