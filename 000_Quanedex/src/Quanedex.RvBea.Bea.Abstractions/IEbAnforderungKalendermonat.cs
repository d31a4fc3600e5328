namespace Quanedex.RvBea.Bea.Abstractions
{
    /// <summary>
    /// Ein angeforderter Kalendermonat.
    /// </summary>
    public interface IEbAnforderungKalendermonat : IEbAnforderung
    {
        /// <summary>Ruft das Jahr (vierstellig) ab.</summary>
        string Eb_Jahr { get; }

        /// <summary>Ruft den Monat (zweistellig) ab.</summary>
        string Eb_Monat { get; }
    }
}
