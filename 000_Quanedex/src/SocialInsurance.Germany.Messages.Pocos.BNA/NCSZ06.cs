namespace SocialInsurance.Germany.Messages.Pocos.BNA
{
    /// <summary>
    /// Nachlaufsatz NCSZ (Version 06) einer Beitragsnachweis-Datei.
    /// </summary>
    public class NCSZ06 : Datensatz
    {
    }
}
