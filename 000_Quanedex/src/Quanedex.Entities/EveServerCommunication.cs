using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Austausch mit einem Kommunikationsserver (Anfrage und Antwort); Basisklasse der Rückmeldungen
    /// (<see cref="EveServerFeedback"/>) und Quittierungen (<see cref="EveServerAcknowledgement"/>).
    /// </summary>
    public class EveServerCommunication
    {
        public virtual int Id { get; set; }

        /// <summary>Zeitpunkt des Austauschs.</summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>Kennung der Anfrage.</summary>
        public virtual string RequestId { get; set; }

        /// <summary>Kennung der Antwort des Servers.</summary>
        public virtual string ResponseId { get; set; }

        /// <summary>Ablageort der gesendeten Anfrage.</summary>
        public virtual string RequestBlobId { get; set; }

        /// <summary>Ablageort der empfangenen Antwort.</summary>
        public virtual string ResponseBlobId { get; set; }

        /// <summary>Ob der Server ohne Fehler geantwortet hat.</summary>
        public virtual bool Success { get; set; }

        /// <summary>Die Fehlermeldung des Servers, wenn er nicht ohne Fehler geantwortet hat.</summary>
        public virtual string ErrorMessage { get; set; }
    }
}
