/*
 * Flags telling whether a handler's send, receive and acknowledge steps accept several items at
 * once and mixed test and live data.
 */
namespace Eve.Uebertragung
{
    public interface ITransferMethodHandlerCapabilities
    {
        bool CanSendMultipleTransmissions { get; }
        bool CanSendMixedTestAndLiveData { get; }
        bool CanReceiveMultipleReponses { get; }
        bool CanReceiveMixedTestAndLiveData { get; }
        bool CanAcknowledgeMultipleResponses { get; }
        bool CanAcknowledgeMixedTestAndLiveData { get; }
    }
}
