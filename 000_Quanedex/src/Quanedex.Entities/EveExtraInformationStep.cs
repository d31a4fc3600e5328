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

        /// <summary>Gesendet (wie <see cref="DataSupliyingSucceeded"/>).</summary>
        ExtraSend = DataSupliyingSucceeded,

        /// <summary>Abfrage des Verarbeitungsergebnisses (wie <see cref="DataSupliyingSucceeded"/>).</summary>
        Query = DataSupliyingSucceeded,

        /// <summary>Das Verarbeitungsergebnis ist eingegangen, die Quittierung steht aus.</summary>
        ProcessingResultReceived = 3,

        /// <summary>Quittierung (wie <see cref="ProcessingResultReceived"/>).</summary>
        Acknowledge = ProcessingResultReceived,

        /// <summary>Die Quittierung wurde bestätigt.</summary>
        AcknowledgeReceived = 4,
    }
}
