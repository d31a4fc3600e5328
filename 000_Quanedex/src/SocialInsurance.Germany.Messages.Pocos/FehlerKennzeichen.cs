namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Fehlerkennzeichen (FEKZ) eines Datensatzes.
    /// </summary>
    public enum FehlerKennzeichen
    {
        /// <summary>
        /// Der Datensatz enthält keine Fehler.
        /// </summary>
        KeinFehler = 0,

        /// <summary>
        /// Die Annahmestelle hat Fehler festgestellt; der Datensatz enthält Fehlerbausteine (DBFE).
        /// </summary>
        Wechselkennzeichen = 1,
    }
}
