/*
 * Describes an XML-based reporting file by reading header data from its payload during
 * construction. The nested ContentInfo detects the payload type, deserializes it and copies the
 * Vorlaufsatz fields and the sender name. The constructor then derives the procedure code and
 * fills the sender, recipient and creation-date properties. Responses are matched to requests by
 * creation date alone.
 */
using System;
using Quanedex.Entities;
using Quanedex.RvBea;

namespace Eve.MeldeDaten
{
    public class XmlPayloadInfo : EveFileInfo
    {
        /// <summary>
        /// Throws InvalidOperationException when the payload is not recognized, so a constructed
        /// instance always has its header values.
        /// </summary>
        public XmlPayloadInfo(string dateiname, byte[] data, EveMeldeDatenVerfahrensKuerzel? verfahren = null)
            : base(FilePayloadType.XmlBased, dateiname, data, verfahren)
        {
            if (!ContentInfo.TryRead(data, out var contentInfo))
                throw new InvalidOperationException("Der Inhalt dieser XML-basierten Meldung kann nicht gelesen werden.");

            // A Verfahrensmerkmal that parses as an enum member overrides the verfahren argument.
            // An empty or unknown value leaves Verfahren as the base class set it. Enum.TryParse
            // also accepts numeric strings.
            if (!string.IsNullOrEmpty(contentInfo.Verfahrensmerkmal) &&
                Enum.TryParse<EveMeldeDatenVerfahrensKuerzel>(contentInfo.Verfahrensmerkmal, out var verfahrensKuerzel))
            {
                Verfahren = verfahrensKuerzel;
            }

            // Die Dateikuerzel nennen das Verfahren: A101 den A1-Antrag, A104 dessen Antwort, A131 die rvBEA-Registrierung, A133 deren Antwort.
            switch (Verfahren)
            {
                // Only these four codes are remapped. A Verfahrensmerkmal of A104, for example,
                // ends as ErweiterungA1, and every other value passes through unchanged.
                case EveMeldeDatenVerfahrensKuerzel.A101: Verfahren = EveMeldeDatenVerfahrensKuerzel.A1; break;
                case EveMeldeDatenVerfahrensKuerzel.A104: Verfahren = EveMeldeDatenVerfahrensKuerzel.ErweiterungA1; break;
                case EveMeldeDatenVerfahrensKuerzel.A131: Verfahren = EveMeldeDatenVerfahrensKuerzel.RvBEA; break;
                case EveMeldeDatenVerfahrensKuerzel.A133: Verfahren = EveMeldeDatenVerfahrensKuerzel.RvbeaRueckmeldung; break;
            }

            Erstellungsdatum = contentInfo.Erstellungsdatum;
            EmpfaengerBetriebsnummer = contentInfo.Empfaengernummer;
            AbsenderBetriebsnummer = contentInfo.Absendernummer;
            AbsenderName = contentInfo.Absendername;
        }

        public override DateTime Erstellungsdatum { get; }

        public override string EmpfaengerBetriebsnummer { get; }

        public override string AbsenderBetriebsnummer { get; }

        public override string AbsenderName { get; }

        /// <summary>
        /// The message id is the file name without its extension.
        /// </summary>
        public override string GetMessageId() => Dateiname.NameWithoutExtension;

        /// <summary>
        /// Any XmlPayloadInfo with an equal Erstellungsdatum counts as the response; procedure,
        /// sender and recipient numbers are not compared. DateTime equality compares ticks and
        /// ignores Kind.
        /// </summary>
        public override bool MatchesResponse(EveFileInfo response)
        {
            return response is XmlPayloadInfo && response.Erstellungsdatum == Erstellungsdatum;
        }

        /// <summary>
        /// Read-only snapshot of the header fields taken from the payload, used only by the
        /// constructor.
        /// </summary>
        private readonly struct ContentInfo
        {
            private ContentInfo(string verfahrensmerkmal, string absendernummer, string absendername, string empfaengernummer, DateTime erstellungsdatum, string dateifolgenummer)
            {
                Verfahrensmerkmal = verfahrensmerkmal;
                Absendernummer = absendernummer;
                Absendername = absendername;
                Empfaengernummer = empfaengernummer;
                Erstellungsdatum = erstellungsdatum;
                Dateifolgenummer = dateifolgenummer;
            }

            public string Verfahrensmerkmal { get; }

            public string Absendernummer { get; }

            public string Absendername { get; }

            public string Empfaengernummer { get; }

            public DateTime Erstellungsdatum { get; }

            public string Dateifolgenummer { get; }

            /// <summary>
            /// Payload.TryGetInfo identifies the payload kind, and GetFactory supplies the matching
            /// deserializer for FromXml. Absendername is null when Kommunikationsdaten is missing.
            /// On failure the out value is the default struct, with null strings and
            /// DateTime.MinValue.
            /// </summary>
            public static bool TryRead(byte[] payload, out ContentInfo contentInfo)
            {
                PayloadInfo payloadInfo;
                if (Payload.TryGetInfo(payload, out payloadInfo))
                {
                    var rvBea = Payload.GetFactory(payloadInfo).FromXml(payload);
                    contentInfo = new ContentInfo(
                        rvBea.Vorlaufsatz.Verfahrensmerkmal,
                        rvBea.Vorlaufsatz.Absendernummer,
                        rvBea.Kommunikationsdaten?.Name_Dateiersteller,
                        rvBea.Vorlaufsatz.Empfaengernummer,
                        rvBea.Vorlaufsatz.Datum_Erstellung,
                        rvBea.Vorlaufsatz.Dateifolgenummer);
                    return true;
                }

                contentInfo = default(ContentInfo);
                return false;
            }
        }
    }
}
