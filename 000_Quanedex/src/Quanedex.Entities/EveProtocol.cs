using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Eintrag des Aktionsprotokolls: eine Aktion eines Vorgangs an einem Objekt, mit Ergebnis.
    /// </summary>
    public class EveProtocol
    {
        public virtual int Id { get; set; }

        /// <summary>Der Vorgang, zu dem die Aktion gehört.</summary>
        public virtual Guid? OperationId { get; set; }

        /// <summary>Zeitpunkt.</summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>Art des Objekts, an dem die Aktion ausgeführt wurde.</summary>
        public virtual string Source { get; set; }

        /// <summary>Schlüssel des Objekts.</summary>
        public virtual int? SourceId { get; set; }

        /// <summary>Beschreibung des Objekts.</summary>
        public virtual string SourceDescription { get; set; }

        /// <summary>Kennung der Aktion.</summary>
        public virtual string ActionId { get; set; }

        /// <summary>Zusatzangaben zur Aktion.</summary>
        public virtual string ActionInfo { get; set; }

        /// <summary>Beschreibung der Aktion.</summary>
        public virtual string ActionDescription { get; set; }

        /// <summary>Das Meldeverfahren.</summary>
        public virtual EveMeldeDatenVerfahrensKuerzel Method { get; set; }

        /// <summary>Ob die Aktion fehlschlug.</summary>
        public virtual bool IsError { get; set; }

        /// <summary>Ergebnis der Aktion.</summary>
        public virtual string Status { get; set; }

        /// <summary>Einzelheiten (z. B. Fehlermeldung).</summary>
        public virtual string Details { get; set; }
    }
}
