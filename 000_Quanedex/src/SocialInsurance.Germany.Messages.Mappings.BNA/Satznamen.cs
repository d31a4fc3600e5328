namespace SocialInsurance.Germany.Messages.Mappings.BNA
{
    /// <summary>
    /// Die Namen der Sätze des Beitragsnachweises in den Satzbeschreibungen (<see cref="Mappings.Meldungen"/>).
    /// </summary>
    public static class Satznamen
    {
        /// <summary>
        /// Vorlaufsatz VOSZ, Version 05.
        /// </summary>
        public const string VorlaufsatzV05 = "VOSZ-BNA-v05";

        /// <summary>
        /// Vorlaufsatz VOSZ, Version 06.
        /// </summary>
        public const string VorlaufsatzV06 = "VOSZ-BNA-v06";

        /// <summary>
        /// Nachlaufsatz NCSZ, Version 05.
        /// </summary>
        public const string NachlaufsatzV05 = "NCSZ-BNA-v05";

        /// <summary>
        /// Nachlaufsatz NCSZ, Version 06.
        /// </summary>
        public const string NachlaufsatzV06 = "NCSZ-BNA-v06";
    }
}
