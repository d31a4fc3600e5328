namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Vergleich eines Abfrage-Arguments.
    /// </summary>
    public enum ItemsChoiceType4
    {
        /// <summary>Gleich (Element <c>xcpt:EQ</c>).</summary>
        eq,

        /// <summary>Größer als (Element <c>xcpt:GT</c>).</summary>
        greater,
    }
}
