// Stand-in for Quanedex.Elster.Eric (Eric): entry point of the wrapper around the ERiC native library; starts a
// processing for a data type and builds the ELSTER transfer header (EricCreateTH).
using System;
using System.Linq;
using System.Xml.Linq;
using Quanedex.Elster.Eric.Bearbeitung;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Zugriff auf die ERiC-Bibliothek.
    /// </summary>
    public static class Eric
    {
        /// <summary>
        /// Namensraum der ELSTER-XML-Dokumente.
        /// </summary>
        internal static readonly XNamespace ElsterNamespace = "http://www.elster.de/elsterxml/schema/v11";

        /// <summary>
        /// Testmerker für Echtdaten.
        /// </summary>
        internal const string TestmerkerEchtdaten = "000000000";

        /// <summary>
        /// Startet eine Bearbeitung für die Datenart und Version (z.B. <c>ElsterLohn</c>, <c>ElsterLohnDaten</c>, <c>LStA_2024</c>).
        /// </summary>
        /// <param name="datenartVersion">Datenart und Version.</param>
        /// <returns>Die Bearbeitung, die nach Gebrauch freigegeben werden muss.</returns>
        public static EricBearbeitung StarteBearbeitung(string datenartVersion)
        {
            return new EricBearbeitung(datenartVersion);
        }

        /// <summary>
        /// Erstellt den TransferHeader eines ELSTER-Dokuments (ein vorhandener TransferHeader wird ersetzt).
        /// </summary>
        /// <param name="xml">ELSTER-Dokument mit dem DatenTeil.</param>
        /// <param name="verfahren">Verfahren (z.B. <c>ElsterLohn</c>).</param>
        /// <param name="datenArt">Datenart (z.B. <c>LStB</c>).</param>
        /// <param name="vorgang">Vorgang (<c>send-Auth</c>, <c>send-NoSig</c>, ...).</param>
        /// <param name="testMerker">Testmerker (<c>000000000</c> für Echtdaten).</param>
        /// <param name="herstellerId">Hersteller-ID.</param>
        /// <param name="datenLieferant">Datenlieferant.</param>
        /// <param name="versionClient">Version des Clients (optional).</param>
        /// <param name="publicKey">Öffentlicher Schlüssel (DER-kodiertes Zertifikat), mit dem die Antwort verschlüsselt wird (optional).</param>
        /// <returns>Das ELSTER-Dokument mit TransferHeader.</returns>
        public static XDocument CreateTransferHeader(XDocument xml, string verfahren, string datenArt, string vorgang, string testMerker, string herstellerId, string datenLieferant, string versionClient, byte[] publicKey)
        {
            if (xml?.Root == null || xml.Root.Name != ElsterNamespace + "Elster")
                throw new EricException(EricException.FehlerXml, "Das Dokument ist kein ELSTER-Dokument.");
            if (xml.Root.Element(ElsterNamespace + "DatenTeil") == null)
                throw new EricException(EricException.FehlerXml, "Das ELSTER-Dokument enthält keinen DatenTeil.");
            Pruefe(!string.IsNullOrWhiteSpace(verfahren), "Verfahren");
            Pruefe(!string.IsNullOrWhiteSpace(datenArt), "DatenArt");
            Pruefe(vorgang != null && vorgang.StartsWith("send-", StringComparison.Ordinal), "Vorgang");
            Pruefe(testMerker != null && testMerker.Length == 9 && testMerker.All(char.IsDigit), "Testmerker");
            Pruefe(herstellerId != null && herstellerId.Length == 5 && herstellerId.All(char.IsDigit), "HerstellerID");
            Pruefe(!string.IsNullOrWhiteSpace(datenLieferant), "DatenLieferant");

            var ns = ElsterNamespace;
            var header = new XElement(ns + "TransferHeader",
                new XAttribute("version", "11"),
                new XElement(ns + "Verfahren", verfahren),
                new XElement(ns + "DatenArt", datenArt),
                new XElement(ns + "Vorgang", vorgang),
                testMerker == TestmerkerEchtdaten ? null : new XElement(ns + "Testmerker", testMerker),
                new XElement(ns + "HerstellerID", herstellerId),
                new XElement(ns + "DatenLieferant", datenLieferant),
                new XElement(ns + "Datei",
                    new XElement(ns + "Verschluesselung", "CMSEncryptedData"),
                    new XElement(ns + "Kompression", "GZIP"),
                    publicKey == null ? null : new XElement(ns + "TransportSchluessel", Convert.ToBase64String(publicKey))),
                versionClient == null ? null : new XElement(ns + "VersionClient", versionClient));

            var result = new XDocument(xml);
            result.Root.Elements(ns + "TransferHeader").Remove();
            result.Root.AddFirst(header);
            return result;
        }

        private static void Pruefe(bool gueltig, string parameter)
        {
            if (!gueltig)
                throw new EricException(EricException.FehlerParameter, $"Ungültiger Parameter für den TransferHeader: {parameter}");
        }
    }
}
