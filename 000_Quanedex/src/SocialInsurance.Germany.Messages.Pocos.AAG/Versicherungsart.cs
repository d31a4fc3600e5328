namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Art der Versicherung (ARTVERS) im Erstattungsantrag DSER. Der Wert ist der Schlüssel aus der Datensatzbeschreibung.
    /// </summary>
    public enum Versicherungsart
    {
    }
}
