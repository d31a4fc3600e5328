namespace SocialInsurance.Germany.Messages.Pocos.BNA
{
    /// <summary>
    /// Nachlaufsatz NCSZ (Version 05) einer Beitragsnachweis-Datei.
    /// </summary>
    public class NCSZ05 : Datensatz
    {
    }
}
