using System.Collections.Generic;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Quittierung abgeholter Rückmeldungen beim Kommunikationsserver.
    /// </summary>
    public class EveServerAcknowledgement : EveServerCommunication
    {
        /// <summary>Ablageort der gesendeten Quittierung.</summary>
        public virtual string AcknowledgeBlobId { get; set; }

        /// <summary>Die quittierten Rückmeldungen.</summary>
        public virtual ISet<EveServerFeedback> Feedbacks { get; set; } = new HashSet<EveServerFeedback>();
    }
}
