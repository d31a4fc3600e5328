using System.Collections.Generic;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine vom Kommunikationsserver abgeholte Rückmeldung, die gegebenenfalls quittiert werden muss.
    /// </summary>
    public class EveServerFeedback : EveServerCommunication
    {
        /// <summary>Der Mandant, für den die Rückmeldung abgeholt wurde.</summary>
        public virtual Mandant Mandant { get; set; }

        /// <summary>Das Übertragungsverfahren, über das die Rückmeldung abgeholt wurde.</summary>
        public virtual EveUebertragungsVerfahren TransferMethod { get; set; }

        /// <summary>Das Meldeverfahren der Rückmeldung.</summary>
        public virtual EveMeldeDatenVerfahrensKuerzel MessageType { get; set; }

        /// <summary>Die Kennung der Rückmeldung beim Server (wird beim Quittieren angegeben).</summary>
        public virtual string TrackingId { get; set; }

        /// <summary>Ablageort der Abfrage, mit der die Rückmeldung abgeholt wurde.</summary>
        public virtual string QueryBlobId { get; set; }

        /// <summary>Ob die Rückmeldung quittiert werden muss.</summary>
        public virtual bool IsAckRequired { get; set; }

        /// <summary>Die Quittierungen dieser Rückmeldung.</summary>
        public virtual ISet<EveServerAcknowledgement> Acknowledgements { get; set; } = new HashSet<EveServerAcknowledgement>();
    }
}
