namespace ExtraStandard
{
    /// <summary>
    /// Komprimierungsverfahren (Compression/Algorithm/@id).
    /// </summary>
    public static class ExtraCompression
    {
        /// <summary>Keine Komprimierung.</summary>
        public const string None = "http://www.extra-standard.de/transforms/compression/NONE";
    }
}
