namespace Quanedex.Entities.Enums
{
    /// <summary>
    /// Der Stand einer DEÜV-Meldung (<see cref="DeuevMeldung"/>) nach ihrem Versand; 0 steht für eine Meldung ohne
    /// Fehlerrückmeldung.
    /// </summary>
    public enum DeuevMessageStatus
    {
        /// <summary>
        /// Zur Meldung wurden Fehler zurückgemeldet.
        /// </summary>
        Fehler = 1,
    }
}
