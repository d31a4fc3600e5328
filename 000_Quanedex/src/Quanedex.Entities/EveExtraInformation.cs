using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Der Verlauf einer eXTra-Übermittlung einer Datensendung: Lieferung, Verarbeitungsergebnis und Quittierung mit den
    /// Kennungen von Anfragen, Antworten und Paketen.
    /// </summary>
    public class EveExtraInformation
    {
        public virtual int Id { get; set; }

        /// <summary>Die Datensendung, zu der der Verlauf gehört.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Der erreichte Schritt.</summary>
        public virtual EveExtraInformationStep Step { get; set; }

        /// <summary>Der Status.</summary>
        public virtual EveExtraInformationStatus Status { get; set; }

        /// <summary>Zeitpunkt der Datenlieferung.</summary>
        public virtual DateTime? SendTimestamp { get; set; }

        /// <summary>Kennung der Anfrage der Datenlieferung.</summary>
        public virtual string SendMessageTransferRequestId { get; set; }

        /// <summary>Kennung der Antwort auf die Datenlieferung.</summary>
        public virtual string SendMessageTransferResponseId { get; set; }

        /// <summary>Kennung des gelieferten Pakets.</summary>
        public virtual string SendMessagePackageRequestId { get; set; }

        /// <summary>Kennung des Antwortpakets auf die Datenlieferung.</summary>
        public virtual string SendMessagePackageResponseId { get; set; }

        /// <summary>Zeitpunkt des Verarbeitungsergebnisses.</summary>
        public virtual DateTime? ProcessingResultTimestamp { get; set; }

        /// <summary>Kennung der Anfrage nach dem Verarbeitungsergebnis.</summary>
        public virtual string ProcessingResultTransferRequestId { get; set; }

        /// <summary>Kennung der Antwort mit dem Verarbeitungsergebnis.</summary>
        public virtual string ProcessingResultTransferResponseId { get; set; }

        /// <summary>Kennung des Pakets mit dem Verarbeitungsergebnis.</summary>
        public virtual string ProcessingResultPackageResponseId { get; set; }

        /// <summary>Zeitpunkt der Quittierung.</summary>
        public virtual DateTime? AcknowledgeTimestamp { get; set; }

        /// <summary>Kennung der Anfrage der Quittierung.</summary>
        public virtual string AcknowledgeTransferRequestId { get; set; }

        /// <summary>Kennung der Antwort auf die Quittierung.</summary>
        public virtual string AcknowledgeTransferResponseId { get; set; }
    }
}
