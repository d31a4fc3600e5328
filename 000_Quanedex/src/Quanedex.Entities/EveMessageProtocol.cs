using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Eintrag des Meldungsprotokolls: Import, Versand, Rückmeldung oder Quittierung einer Meldedatei.
    /// </summary>
    public class EveMessageProtocol
    {
        public virtual int Id { get; set; }

        /// <summary>Zeitpunkt des Eintrags.</summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>Der Mandant.</summary>
        public virtual Mandant Mandant { get; set; }

        /// <summary>Wer den Eintrag geschrieben hat (z. B. "Send", "SvImport").</summary>
        public virtual string Source { get; set; }

        /// <summary>Die protokollierte Aktion.</summary>
        public virtual string Action { get; set; }

        /// <summary>Das Meldeverfahren.</summary>
        public virtual EveMeldeDatenVerfahrensKuerzel Method { get; set; }

        /// <summary>Name der Meldedatei.</summary>
        public virtual string FileName { get; set; }

        /// <summary>Laufende Dateinummer (sechsstellig).</summary>
        public virtual string FileNumber { get; set; }

        /// <summary>Ob die Meldedatei Testdaten enthält.</summary>
        public virtual bool IsTest { get; set; }

        /// <summary>Betriebsnummer der Gegenstelle (Empfänger, bei Rückmeldungen der Absender).</summary>
        public virtual string DestinationId { get; set; }

        /// <summary>Name der Gegenstelle.</summary>
        public virtual string DestinationName { get; set; }

        /// <summary>Adresse der Gegenstelle (E-Mail oder Server).</summary>
        public virtual string DestinationEmail { get; set; }

        /// <summary>Betriebsnummer des eigenen Betriebs.</summary>
        public virtual string StandardCompanyNumber { get; set; }

        /// <summary>Versicherungsnummer des Beschäftigten, wenn der Eintrag eine einzelne Person betrifft.</summary>
        public virtual string EmployeeSocialSecurityNumber { get; set; }

        /// <summary>Kurzer Status ("OK", "Fehler").</summary>
        public virtual string StatusText { get; set; }

        /// <summary>Ob ein Fehler auftrat.</summary>
        public virtual bool IsError { get; set; }

        /// <summary>Die Antwort der Gegenstelle oder die Fehlermeldung.</summary>
        public virtual string Response { get; set; }

        /// <summary>Ob der Vorgang quittiert ist.</summary>
        public virtual bool IsAcknowledged { get; set; }

        /// <summary>Zeitpunkt der Quittierung.</summary>
        public virtual DateTime? AcknowledgeTimestamp { get; set; }
    }
}
