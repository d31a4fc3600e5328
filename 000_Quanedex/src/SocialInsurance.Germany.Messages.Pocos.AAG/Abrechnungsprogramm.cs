namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Kennzeichen des Abrechnungsprogramms (APRO) im Erstattungsantrag DSER. Der Wert ist der Schlüssel aus der
    /// Datensatzbeschreibung.
    /// </summary>
    public enum Abrechnungsprogramm
    {
    }
}
