using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Eintrag des Programmprotokolls (log4net-Ereignis), in der Datenbank abgelegt.
    /// </summary>
    public class EveLog
    {
        public virtual int Id { get; set; }

        /// <summary>Zeitpunkt.</summary>
        public virtual DateTime Date { get; set; }

        /// <summary>Stufe (DEBUG, INFO, WARN, ERROR, FATAL).</summary>
        public virtual string Level { get; set; }

        /// <summary>Logger und Methode.</summary>
        public virtual string Modul { get; set; }

        /// <summary>Name des Threads.</summary>
        public virtual string Thread { get; set; }

        /// <summary>Die Meldung.</summary>
        public virtual string Message { get; set; }

        /// <summary>Die Ausnahme mit Stapel, falls vorhanden.</summary>
        public virtual string Exception { get; set; }

        /// <summary>Der Vorgang, in dem das Ereignis auftrat.</summary>
        public virtual Guid? OperationId { get; set; }
    }
}
