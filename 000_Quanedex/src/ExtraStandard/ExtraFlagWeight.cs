namespace ExtraStandard
{
    /// <summary>
    /// Gewicht einer Meldung (Flag/@weight).
    /// </summary>
    public enum ExtraFlagWeight
    {
        /// <summary>Hinweis.</summary>
        Info,

        /// <summary>Warnung.</summary>
        Warning,

        /// <summary>Fehler.</summary>
        Error,
    }
}
