using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Übertragung einer Datensendung an ELSTER mit der Antwort des Servers.
    /// </summary>
    public class EveUebertragungElster
    {
        public virtual int Id { get; set; }

        /// <summary>Die Datensendung, zu der die Übertragung gehört.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Zeitpunkt der Übertragung.</summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>Die Art der Übertragung.</summary>
        public virtual EveUebertragungsArt Art { get; set; }

        /// <summary>Nummer des Datensatzes, auf den sich die Übertragung bezieht (0 für die ganze Datei).</summary>
        public virtual int RecordIndex { get; set; }

        /// <summary>Das Transferticket, das ELSTER vergeben hat.</summary>
        public virtual string TransferTicket { get; set; }

        /// <summary>Die Antwort des Servers.</summary>
        public virtual string Response { get; set; }
    }
}
