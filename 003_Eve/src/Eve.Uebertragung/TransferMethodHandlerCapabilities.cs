/*
 * Implements ITransferMethodHandlerCapabilities as six plain settable flags for sending, receiving
 * and acknowledging several items or mixed test and live data.
 */
namespace Eve.Uebertragung
{
    internal class TransferMethodHandlerCapabilities : ITransferMethodHandlerCapabilities
    {
        public bool CanSendMultipleTransmissions { get; set; }
        public bool CanSendMixedTestAndLiveData { get; set; }
        public bool CanReceiveMultipleReponses { get; set; }
        public bool CanReceiveMixedTestAndLiveData { get; set; }
        public bool CanAcknowledgeMultipleResponses { get; set; }
        public bool CanAcknowledgeMixedTestAndLiveData { get; set; }
    }
}
