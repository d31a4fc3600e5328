namespace Quanedex.Entities
{
    /// <summary>
    /// Der Schritt einer eXTra-Übermittlung, den eine <see cref="EveExtraInformation"/> festhält.
    /// </summary>
    public enum EveExtraInformationStep
    {
        /// <summary>Die Datenlieferung läuft.</summary>
        DataSupplyingInProgress = 1,

        /// <summary>Die Datenlieferung war erfolgreich, das Verarbeitungsergebnis steht aus.</summary>
        DataSupliyingSucceeded = 2,

        /// <summary>Das Verarbeitungsergebnis ist eingegangen, die Quittierung steht aus.</summary>
        ProcessingResultReceived = 3,

        /// <summary>Die Quittierung wurde bestätigt.</summary>
        AcknowledgeReceived = 4,
    }
}
