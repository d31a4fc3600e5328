namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBFE - Fehler: eine Fehlermeldung der Annahmestelle zu einem Datensatz.
    /// Die Fehlernummer und der Text stehen in <see cref="Quanedex.SocialInsurance.Germany.Messages.Pocos.DBFE.FE"/>.
    /// </summary>
    public class DBFE : Quanedex.SocialInsurance.Germany.Messages.Pocos.DBFE
    {
    }
}
