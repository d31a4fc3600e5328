namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Das Verarbeitungsergebnis der Datenstelle zu einer gelieferten Datei.
    /// </summary>
    public interface IVerarbeitungsergebnis : IRvBeaFachdaten
    {
        /// <summary>
        /// Ruft den Inhalt des Ergebnisses ab (<see cref="IVerarbeitungsergebnisDateifehler"/>,
        /// <see cref="IVerarbeitungsergebnisParserFehler"/>, <see cref="IVerarbeitungsergebnisDatensatzabweisung"/>
        /// oder <see cref="IVerarbeitungsergebnisWeiterleitungsbestaetigung"/>).
        /// </summary>
        IVerarbeitungsergebnisInhalt Inhalt { get; }
    }
}
