namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Die gelieferte Datei konnte nicht gelesen werden.
    /// </summary>
    public interface IVerarbeitungsergebnisParserFehler : IVerarbeitungsergebnisInhalt
    {
        /// <summary>Ruft die Meldung des Parsers ab.</summary>
        string Fehlertext_Parser { get; }
    }
}
