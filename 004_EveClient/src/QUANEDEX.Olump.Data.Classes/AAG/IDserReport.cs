namespace QUANEDEX.Olump.Data.Classes.AAG
{
    /// <summary>
    /// Die Druckdaten eines Erstattungsantrags (Datensatz DSER).
    /// </summary>
    public interface IDserReport
    {
    }
}
