/*
 * Contract for one transfer method: send transmissions, query the server feedback for sent
 * transmissions, and acknowledge that feedback. It also exposes its communication server
 * Betriebsnummer and its capabilities.
 */
using System.Collections.Generic;
using Quanedex.Entities;

namespace Eve.Uebertragung
{
    public interface ITransferMethodHandler
    {
        string KommunikationsserverBetriebsnummer { get; }
        ITransferMethodHandlerCapabilities Capabilities { get; }

        void Send(IEnumerable<EveDatenSendung> transmissions);

        IReadOnlyCollection<EveServerFeedback> QueryProcessingResult(IReadOnlyCollection<EveDatenSendung> transmissions);

        void AcknowledgeProcessingResult(IReadOnlyCollection<EveServerFeedback> ackRequests);
    }
}
