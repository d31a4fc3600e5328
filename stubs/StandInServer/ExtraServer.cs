// Stand-in for the eXTra 1.4 servers of the social insurance: the GKV communication server and the DSRV (one instance per
// host). It checks and keeps each message file (fixed-width, or A1/rvBEA XML) it is sent, answers a query with the processing results of the messages that
// sender sent and has not acknowledged, and drops the results that are acknowledged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace StandInServer
{
    public sealed class ExtraServer : Service
    {
        private static readonly XNamespace Xcpt = "http://www.extra-standard.de/namespace/components/1";
        private static readonly XNamespace Xreq = "http://www.extra-standard.de/namespace/request/1";
        private static readonly XNamespace Xres = "http://www.extra-standard.de/namespace/response/1";
        private static readonly XNamespace Xplg = "http://www.extra-standard.de/namespace/plugins/1";
        private static readonly XNamespace Xmsg = "http://www.extra-standard.de/namespace/message/1";
        private const string Fehler = "http://www.extra-standard.de/weight/ERROR";
        private const string Info = "http://www.extra-standard.de/weight/INFO";

        /// <summary>The procedures a query for the DEUEV returns collects (the product asks for them as "SvNachDueev").</summary>
        private static readonly Dictionary<string, string[]> Sammelverfahren = new Dictionary<string, string[]>
        {
            { "SvNachDueev", new[] { "DUA", "DEUEV" } },
            { "DRvNachDsrv", new[] { "A1", "RvBEA" } },
        };

        private static long _nummer = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
        private readonly string _host;
        private readonly string _betriebsnummer;
        private readonly List<Ergebnis> _ergebnisse = new List<Ergebnis>();

        public ExtraServer(string host, string betriebsnummer)
        {
            _host = host;
            _betriebsnummer = betriebsnummer;
        }

        public override string Prefix => "/" + _host + "/";

        protected override void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body)
        {
            var transport = XDocument.Parse(body).Root;
            var header = transport.Element(Xreq + "TransportHeader");
            var absender = Text(header, "Sender", "SenderID");
            var requestId = Text(header, "RequestDetails", "RequestID");
            var responseId = Neu();
            var antwort = new XElement(Xres + "TransportBody");
            var flags = new List<XElement>();

            var daten = transport.Element(Xreq + "TransportBody").Element(Xreq + "Data");
            var inhalt = daten == null ? null : Lesen(daten);
            var nachricht = inhalt?.Element;
            if (nachricht?.Name == Xmsg + "DataRequest" || nachricht?.Name == Xmsg + "ListOfDataRequest")
                Abfrage(absender, requestId, nachricht, antwort);
            else if (nachricht?.Name == Xmsg + "ConfirmationOfReceipt")
                flags.AddRange(Quittung(absender, nachricht));
            else if (daten != null)
                flags.AddRange(Annahme(absender, responseId, transport.Element(Xreq + "TransportPlugIns"), header, inhalt));
            else
            {
                foreach (var package in transport.Element(Xreq + "TransportBody").Elements(Xreq + "Package"))
                {
                    var packageHeader = package.Element(Xreq + "PackageHeader");
                    var packageFlags = Annahme(absender, responseId, package.Element(Xreq + "PackagePlugIns"), packageHeader,
                        Lesen(package.Element(Xreq + "PackageBody").Element(Xreq + "Data")));
                    antwort.Add(Paket(packageHeader, Text(packageHeader, "RequestDetails", "RequestID"), Neu(), packageFlags, null, null));
                }
            }

            var xml = new XElement(Xres + "Transport", new XAttribute("version", "1.4"), new XAttribute("profile", transport.Attribute("profile")?.Value ?? ""),
                new XAttribute(XNamespace.Xmlns + "xcpt", Xcpt), new XAttribute(XNamespace.Xmlns + "xres", Xres), new XAttribute(XNamespace.Xmlns + "xplg", Xplg),
                new XElement(Xres + "TransportHeader", Kopf(_betriebsnummer, absender, requestId, responseId, flags.Count != 0 ? flags : new List<XElement> { Flag(Info, "I000", "Die Anfrage wurde verarbeitet.") })),
                antwort);
            var bytes = new UTF8Encoding(false).GetBytes(xml.ToString(SaveOptions.DisableFormatting));
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Takes a message file: decrypts and checks it, keeps its processing result for the sender.</summary>
        private IEnumerable<XElement> Annahme(string absender, string responseId, XElement plugIns, XElement header, Inhalt inhalt)
        {
            var name = plugIns?.Element(Xplg + "DataSource")?.Element(Xplg + "DataContainer")?.Attribute("name")?.Value;
            var verfahren = Text(header, "RequestDetails", "Procedure");
            if (verfahren == null || verfahren.Contains("/"))
                verfahren = name?.Substring(1, 3);
            IMeldedatei datei;
            try
            {
                datei = inhalt.Element == null ? new Meldedatei(inhalt.Daten) : (IMeldedatei)new RvBeaDatei(inhalt.Element, absender, _betriebsnummer == "66667777");
            }
            catch (FormatException e)
            {
                return new[] { Flag(Fehler, "E052", e.Message) };
            }

            if (inhalt.Absender == null || datei.Empfaenger != inhalt.Annahmestelle)
                return new[] { Flag(Fehler, "E051", $"Die Datei für {datei.Empfaenger} ist nicht signiert und für diese Annahmestelle verschlüsselt.") };

            var xml = datei as RvBeaDatei;
            var ergebnis = new Ergebnis
            {
                Absender = absender,
                Annahmestelle = datei.Empfaenger,
                Verfahren = xml?.Verfahren ?? verfahren,
                Name = xml?.Antwortname(name) ?? name,
                Zertifikat = inhalt.Absender,
                AnnahmeAntwort = responseId,
                TrackingId = Neu(),
                Daten = datei.Verarbeitungsergebnis(out var fehler),
            };
            lock (_ergebnisse) _ergebnisse.Add(ergebnis);
            Program.Log($"  {_host}: {name} von {absender} an {datei.Empfaenger} angenommen, {fehler} Fehler {xml}");
            return new[] { Flag(Info, "I000", $"Die Datei {name} wurde angenommen.") };
        }

        /// <summary>Answers a query with the open processing results of the sender that match its arguments.</summary>
        private void Abfrage(string absender, string requestId, XElement nachricht, XElement antwort)
        {
            List<Ergebnis> offen;
            lock (_ergebnisse) offen = _ergebnisse.Where(x => x.Absender == absender).ToList();
            var abfragen = nachricht.Name.LocalName == "DataRequest" ? new[] { nachricht } : nachricht.Elements(Xmsg + "DataRequest").ToArray();
            foreach (var ergebnis in offen.Where(x => abfragen.Any(a => Passt(x, a))))
            {
                var daten = Annahmestellen.Verschluesseln(ergebnis.Daten, ergebnis.Annahmestelle, ergebnis.Zertifikat);
                antwort.Add(Paket(null, requestId, ergebnis.TrackingId, new[] { Flag(Info, "I000", "Verarbeitungsergebnis") }, ergebnis, daten));
            }
        }

        private static bool Passt(Ergebnis ergebnis, XElement abfrage)
        {
            foreach (var argument in abfrage.Descendants(Xmsg + "Argument"))
            {
                var property = argument.Attribute("property")?.Value ?? string.Empty;
                var wert = argument.Elements().FirstOrDefault()?.Value;
                var groesser = argument.Elements().FirstOrDefault()?.Name.LocalName == "GT";
                if (property.EndsWith("/Procedure", StringComparison.Ordinal)
                    && wert != ergebnis.Verfahren && !(Sammelverfahren.TryGetValue(wert ?? "", out var alle) && alle.Contains(ergebnis.Verfahren)))
                    return false;
                if (property.EndsWith("/ReceiverID", StringComparison.Ordinal) && wert != ergebnis.Annahmestelle)
                    return false;
                if (property.EndsWith("/ResponseID", StringComparison.Ordinal)
                    && !(groesser ? long.Parse(ergebnis.AnnahmeAntwort) > long.Parse(wert) : ergebnis.AnnahmeAntwort == wert))
                    return false;
            }

            return true;
        }

        /// <summary>Drops the acknowledged results; an unknown ResponseID is an error.</summary>
        private IEnumerable<XElement> Quittung(string absender, XElement nachricht)
        {
            var flags = new List<XElement>();
            foreach (var id in nachricht.Descendants(Xmsg + "Value").Select(x => x.Value))
            {
                int entfernt;
                lock (_ergebnisse) entfernt = _ergebnisse.RemoveAll(x => x.Absender == absender && x.TrackingId == id);
                if (entfernt == 0)
                    flags.Add(Flag(Fehler, "E098", $"Zur ResponseID {id} gibt es kein offenes Verarbeitungsergebnis."));
            }

            return flags;
        }

        private XElement Paket(XElement anfrage, string requestId, string responseId, IEnumerable<XElement> flags, Ergebnis ergebnis, byte[] daten)
        {
            var kopf = ergebnis == null
                ? Kopf(Text(anfrage, "Receiver", "ReceiverID"), Text(anfrage, "Sender", "SenderID"), requestId, responseId, flags)
                : Kopf(ergebnis.Annahmestelle, ergebnis.Absender, requestId, responseId, flags);
            return new XElement(Xres + "Package",
                new XElement(Xres + "PackageHeader", kopf),
                ergebnis == null ? null : new XElement(Xres + "PackagePlugIns",
                    new XElement(Xplg + "DataSource", new XElement(Xplg + "DataContainer", new XAttribute("type", "http://www.extra-standard.de/container/FILE"),
                        new XAttribute("name", ergebnis.Name), new XAttribute("created", DateTime.Now.ToString("s")), new XAttribute("encoding", "I1")))),
                new XElement(Xres + "PackageBody", daten == null ? null : new XElement(Xres + "Data", new XElement(Xcpt + "Base64CharSequence", Convert.ToBase64String(daten)))));
        }

        private static object[] Kopf(string absender, string empfaenger, string requestId, string responseId, IEnumerable<XElement> flags)
        {
            return new object[]
            {
                new XElement(Xcpt + "Sender", new XElement(Xcpt + "SenderID", absender)),
                new XElement(Xcpt + "Receiver", new XElement(Xcpt + "ReceiverID", empfaenger)),
                new XElement(Xcpt + "RequestDetails", new XElement(Xcpt + "RequestID", requestId), new XElement(Xcpt + "TimeStamp", DateTime.Now.ToString("s"))),
                new XElement(Xcpt + "ResponseDetails", new XElement(Xcpt + "ResponseID", responseId), new XElement(Xcpt + "TimeStamp", DateTime.Now.ToString("s")),
                    new XElement(Xcpt + "Report", flags)),
            };
        }

        private static XElement Flag(string weight, string code, string text)
        {
            return new XElement(Xcpt + "Flag", new XAttribute("weight", weight), new XElement(Xcpt + "Code", code), new XElement(Xcpt + "Text", text));
        }

        /// <summary>The content of a Data element: an XML message as is, or PKCS#7 data decrypted by the office it is for.</summary>
        private static Inhalt Lesen(XElement daten)
        {
            var sequence = daten.Element(Xcpt + "ElementSequence");
            if (sequence != null)
                return new Inhalt { Element = sequence.Elements().First() };

            var bytes = Convert.FromBase64String(daten.Element(Xcpt + "Base64CharSequence").Value);
            if (bytes.Length != 0 && bytes[0] == '<')
                return new Inhalt { Element = XDocument.Parse(Encoding.UTF8.GetString(bytes)).Root };

            try
            {
                var klartext = Annahmestellen.Entschluesseln(bytes, out var annahmestelle, out var absender);
                var inhalt = new Inhalt { Daten = klartext, Annahmestelle = annahmestelle, Absender = absender };
                if (klartext.Length != 0 && klartext[0] == '<')
                    inhalt.Element = XDocument.Parse(Encoding.UTF8.GetString(klartext)).Root;
                return inhalt;
            }
            catch (Exception e) when (e is ArgumentException || e is System.Security.Cryptography.CryptographicException || e is Org.BouncyCastle.Cms.CmsException)
            {
                return new Inhalt { Daten = bytes };
            }
        }

        private static string Text(XElement element, params string[] pfad)
        {
            foreach (var name in pfad)
                element = element?.Element(Xcpt + name);
            return element?.Value;
        }

        private string Neu() => Interlocked.Increment(ref _nummer).ToString();

        private sealed class Inhalt
        {
            public XElement Element;
            public byte[] Daten;
            public string Annahmestelle;
            public X509Certificate2 Absender;
        }

        private sealed class Ergebnis
        {
            public string Absender, Annahmestelle, Verfahren, Name, AnnahmeAntwort, TrackingId;
            public X509Certificate2 Zertifikat;
            public byte[] Daten;
        }
    }
}
