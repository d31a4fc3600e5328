namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Der Vergleich eines Abfrage-Arguments.
    /// </summary>
    public enum ItemsChoiceType4
    {
        /// <summary>Gleich (Element <c>xcpt:EQ</c>).</summary>
        eq,

        /// <summary>Gleich (wie <see cref="eq"/>).</summary>
        Operand = eq,

        /// <summary>Gleich (wie <see cref="eq"/>).</summary>
        operand = eq,

        /// <summary>Größer als (Element <c>xcpt:GT</c>).</summary>
        greater,
    }
}
