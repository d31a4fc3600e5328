using System;
using System.Collections.Generic;
using System.Linq;

namespace Quanedex.Entities
{
    /// <summary>
    /// Der Versand einer Meldedatei (<see cref="MeldeDaten"/>): Verfahren, Status, Übertragungen, Rückmeldungen, Fehler
    /// und Protokolleintrag.
    /// </summary>
    public class EveDatenSendung
    {
        public virtual int Id { get; set; }

        /// <summary>Schlüssel der Datensendung (derselbe Wert wie <see cref="Id"/>).</summary>
        public virtual int EveDatenSendungId
        {
            get { return Id; }
            set { Id = value; }
        }

        /// <summary>Die versandte Meldedatei.</summary>
        public virtual EveMeldeDaten MeldeDaten { get; set; }

        /// <summary>Das Übertragungsverfahren.</summary>
        public virtual EveUebertragungsVerfahren Verfahren { get; set; }

        /// <summary>Der Versandstatus.</summary>
        public virtual EveVersandStatus VersandStatus { get; set; }

        /// <summary>Die Annahmestelle, an die die Datei geht (nicht bei jedem Verfahren vorhanden).</summary>
        public virtual Annahmestelle Annahmestelle { get; set; }

        /// <summary>Der Vorgang, in dem die Datensendung angelegt wurde.</summary>
        public virtual Guid OperationId { get; set; }

        /// <summary>Abschlusskennzeichen des Versands.</summary>
        public virtual int Abschluss { get; set; }

        /// <summary>Das Transferticket der letzten ELSTER-Übertragung.</summary>
        public virtual string TransferTicket { get; set; }

        /// <summary>Die Kennungen der Antworten des Empfängers (durch Semikolon getrennt).</summary>
        public virtual string ReceiverMessageId { get; set; }

        /// <summary>Ob die Rückmeldung zu dieser Datensendung vom Lohnprogramm übernommen wurde.</summary>
        public virtual bool ResponseImportedByOffice { get; set; }

        /// <summary>Der Eintrag im Meldungsprotokoll.</summary>
        public virtual EveMessageProtocol ProtocolEntry { get; set; }

        /// <summary>Die ELENA-Quittung (nur beim Verfahren <see cref="EveUebertragungsVerfahren.ElsterRplus"/>).</summary>
        public virtual EveQuittungElena QuittungElena { get; set; }

        /// <summary>Die Übertragungsschritte.</summary>
        public virtual ISet<EveUebertragung> Uebertragungen { get; set; } = new HashSet<EveUebertragung>();

        /// <summary>Die Übertragungen an ELSTER.</summary>
        public virtual IList<EveUebertragungElster> UebertragungenElster { get; set; } = new List<EveUebertragungElster>();

        /// <summary>Die gemeldeten Fehler.</summary>
        public virtual ICollection<EveDatenFehler> DatenFehler { get; set; } = new List<EveDatenFehler>();

        /// <summary>Die empfangenen Antwortdateien.</summary>
        public virtual IList<EveDatenSendungErgSv> ErgaenzungSv { get; set; } = new List<EveDatenSendungErgSv>();

        /// <summary>Der Verlauf der eXTra-Übermittlung.</summary>
        public virtual IList<EveExtraInformation> ExtraInformation { get; set; } = new List<EveExtraInformation>();

        /// <summary>Die zurückgemeldeten Versicherungsnummern.</summary>
        public virtual IList<EveSvnr> SvNummern { get; set; } = new List<EveSvnr>();

        /// <summary>
        /// Die erfolgreiche Quittierung der Antworten des Kommunikationsservers zu dieser Datensendung, sonst <c>null</c>.
        /// </summary>
        public virtual EveServerAcknowledgement QuittungSv
        {
            get
            {
                return (ErgaenzungSv ?? Enumerable.Empty<EveDatenSendungErgSv>())
                    .Where(x => x.Feedback?.Acknowledgements != null)
                    .SelectMany(x => x.Feedback.Acknowledgements)
                    .Where(x => x != null && x.Success)
                    .OrderBy(x => x.Timestamp)
                    .FirstOrDefault();
            }
        }

        /// <summary>Der Versandstatus als Text.</summary>
        public virtual string StatusMessage
        {
            get
            {
                switch (VersandStatus)
                {
                    case EveVersandStatus.Undefiniert:
                        return "In Bearbeitung";
                    case EveVersandStatus.Bereitgestellt:
                        return "Bereit zum Versand";
                    case EveVersandStatus.Gesendet:
                        return "Versandt (noch keine Rückmeldung)";
                    case EveVersandStatus.Empfangsbestätigung:
                        return "Versandt (Empfang bestätigt)";
                    case EveVersandStatus.Erfolgreich:
                        return "Daten erfolgreich verarbeitet";
                    case EveVersandStatus.VersendetRueckmeldungTeilweiseAbgewiesen:
                        return "Daten teilweise verarbeitet";
                    case EveVersandStatus.Abgewiesen:
                        return "Daten wurden nicht verarbeitet";
                    case EveVersandStatus.Fehlerhaft:
                        return "Fehlerhaft";
                    case EveVersandStatus.Fehlgeschlagen:
                        return "Fehler bei der Übertragung";
                    case EveVersandStatus.TestNeu:
                        return "Testdaten";
                    default:
                        return "Unbekannt";
                }
            }
        }

        /// <summary>
        /// Die Aktion für den Protokolleintrag eines Versands, mit dem Übertragungsweg, z. B. "Versand über ELSTER"
        /// oder "Testversand per E-Mail".
        /// </summary>
        public virtual string GetSendMessageType()
        {
            var weg = GetTransferDescription(Verfahren);
            return weg == null ? GetFixedSendMessageType() : GetFixedSendMessageType() + " " + weg;
        }

        /// <summary>
        /// Die Aktion für den Protokolleintrag eines Versands ohne Übertragungsweg: "Versand" oder "Testversand".
        /// </summary>
        /// <remarks>Für Einträge, deren Übertragungsweg sich erst beim Versand ergibt.</remarks>
        public virtual string GetFixedSendMessageType()
        {
            return MeldeDaten != null && MeldeDaten.TestMerker ? "Testversand" : "Versand";
        }

        /// <summary>
        /// Legt einen neuen Eintrag im Meldungsprotokoll für diese Datensendung an (nicht gespeichert).
        /// </summary>
        /// <param name="source">Wer den Eintrag schreibt (z. B. "Send").</param>
        /// <param name="action">Die Aktion (z. B. "Import", <see cref="GetSendMessageType"/>).</param>
        /// <param name="annahmestelle">Die Annahmestelle, falls bekannt; sonst gelten die Empfängerdaten der Meldedatei.</param>
        /// <param name="mandant">Der Mandant.</param>
        public virtual EveMessageProtocol CreateProtocolEntry(string source, string action, Annahmestelle annahmestelle, Mandant mandant)
        {
            var meldeDaten = MeldeDaten;
            var isError = VersandStatus == EveVersandStatus.Fehlerhaft
                || VersandStatus == EveVersandStatus.Abgewiesen
                || VersandStatus == EveVersandStatus.Fehlgeschlagen;

            return new EveMessageProtocol
            {
                Timestamp = DateTime.Now,
                Mandant = mandant ?? meldeDaten?.Mandant,
                Source = source,
                Action = action,
                Method = meldeDaten?.VerfahrensKuerzel ?? EveMeldeDatenVerfahrensKuerzel.Unknown,
                FileName = meldeDaten?.DateiName,
                FileNumber = meldeDaten?.DateiNummer,
                IsTest = meldeDaten != null && meldeDaten.TestMerker,
                DestinationId = annahmestelle?.Betriebsnummer ?? meldeDaten?.EmpfaengerBN,
                DestinationName = annahmestelle?.Name1 ?? meldeDaten?.EmpfaengerName,
                DestinationEmail = annahmestelle?.Email,
                StandardCompanyNumber = meldeDaten?.AbsenderBN,
                IsError = isError,
                StatusText = isError ? "Fehler" : "OK",
                IsAcknowledged = false,
            };
        }

        private static string GetTransferDescription(EveUebertragungsVerfahren verfahren)
        {
            switch (verfahren)
            {
                case EveUebertragungsVerfahren.Elster:
                case EveUebertragungsVerfahren.EricNew:
                    return "über ELSTER";
                case EveUebertragungsVerfahren.ElsterRplus:
                    return "über ELSTER-Rplus";
                case EveUebertragungsVerfahren.Email:
                    return "per E-Mail";
                case EveUebertragungsVerfahren.Http:
                    return "über HTTP";
                case EveUebertragungsVerfahren.KomServer:
                    return "über den Kommunikationsserver";
                case EveUebertragungsVerfahren.ExtraGkv:
                    return "über den GKV-Kommunikationsserver";
                case EveUebertragungsVerfahren.ExtraRvBea:
                case EveUebertragungsVerfahren.HttpRvBea:
                case EveUebertragungsVerfahren.RvBeaDrittutility:
                case EveUebertragungsVerfahren.RvBeaSozialversicherung:
                    return "über rvBEA";
                case EveUebertragungsVerfahren.ExtraSofortMeldung:
                case EveUebertragungsVerfahren.ExtraSvMeldung:
                case EveUebertragungsVerfahren.ExtraSvMeldungNew:
                case EveUebertragungsVerfahren.ExtraStandard:
                case EveUebertragungsVerfahren.DsrvDehEnsFehlermeldungen:
                case EveUebertragungsVerfahren.TdgFehlermeldungen:
                    return "über eXTra";
                default:
                    return null;
            }
        }
    }
}
