namespace SocialInsurance.Germany.Messages.Mappings.BNA
{
    /// <summary>
    /// Die Namen der Sätze des Beitragsnachweises in den Satzbeschreibungen (<see cref="Mappings.Meldungen"/>).
    /// </summary>
    public static class Satznamen
    {
    }
}
