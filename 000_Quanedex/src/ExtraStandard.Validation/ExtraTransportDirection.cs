namespace ExtraStandard.Validation
{
    /// <summary>
    /// Die Richtung der zu prüfenden Nachricht.
    /// </summary>
    public enum ExtraTransportDirection
    {
        /// <summary>Anfrage an den Server.</summary>
        Request,
    }
}
