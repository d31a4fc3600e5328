namespace QUANEDEX.Olump.Data.Classes
{
    /// <summary>
    /// Die Druckdaten eines Meldesatzes.
    /// </summary>
    public interface IReport
    {
    }
}
