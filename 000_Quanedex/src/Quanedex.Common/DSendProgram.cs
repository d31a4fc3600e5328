namespace Quanedex.Common
{
    /// <summary>
    /// Programm, über das die Meldungen versendet werden.
    /// </summary>
    public enum DSendProgram
    {
        KomEuv,
    }
}
