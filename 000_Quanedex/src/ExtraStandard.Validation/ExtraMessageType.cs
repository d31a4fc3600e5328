namespace ExtraStandard.Validation
{
    /// <summary>
    /// Die Art der zu prüfenden eXTra-Nachricht.
    /// </summary>
    public enum ExtraMessageType
    {
        /// <summary>GKV: Abfrage (DataRequest oder ListOfDataRequest).</summary>
        DataTransfer,

        /// <summary>GKV: Transport-Nachricht mit einer Abfrage.</summary>
        Transport,

        /// <summary>GKV: Quittung (ConfirmationOfReceipt).</summary>
        Quittung,

        /// <summary>GKV: Transport-Nachricht mit einer Quittung.</summary>
        DeliveryContainer,

        /// <summary>DSRV: Abfrage der Verarbeitungsergebnisse (DataRequest).</summary>
        GetProcessingResultQuery,

        /// <summary>DSRV: Transport-Nachricht mit der Abfrage der Verarbeitungsergebnisse.</summary>
        GetProcessingResult,

        /// <summary>DSRV: Empfangsbestätigung der Verarbeitungsergebnisse (ConfirmationOfReceipt).</summary>
        AcknowledgeProcessingResultQuery,

        /// <summary>DSRV: Transport-Nachricht mit der Empfangsbestätigung.</summary>
        AcknowledgeProcessingResult,
    }
}
