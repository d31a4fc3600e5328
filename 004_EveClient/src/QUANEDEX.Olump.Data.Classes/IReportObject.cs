namespace QUANEDEX.Olump.Data.Classes
{
    /// <summary>
    /// Die Druckdaten einer gespeicherten Meldedatei.
    /// </summary>
    public interface IReportObject
    {
    }
}
