namespace Quanedex.RvBea.Bea.Abstractions
{
    /// <summary>
    /// Ein angeforderter Zeitraum der Entgeltbescheinigungsdaten.
    /// </summary>
    public interface IEbAnforderung
    {
    }
}
