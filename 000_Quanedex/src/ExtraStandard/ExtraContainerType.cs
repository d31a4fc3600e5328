namespace ExtraStandard
{
    /// <summary>
    /// Art des Datencontainers (DataContainer/@type).
    /// </summary>
    public static class ExtraContainerType
    {
        /// <summary>Eine Datei.</summary>
        public const string File = "http://www.extra-standard.de/container/FILE";
    }
}
