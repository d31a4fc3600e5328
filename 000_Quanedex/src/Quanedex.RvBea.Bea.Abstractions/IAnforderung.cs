using System.Collections.Generic;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea.Bea.Abstractions
{
    /// <summary>
    /// Eine Anforderung von Entgeltbescheinigungsdaten durch die Rentenversicherung.
    /// </summary>
    public interface IAnforderung : IRvBeaFachdaten
    {
        /// <summary>Ruft die Steuerungsdaten ab.</summary>
        IAnforderungSteuerungsdaten Steuerungsdaten { get; }

        /// <summary>Ruft die angeforderten Kalendermonate ab.</summary>
        IReadOnlyList<IEbAnforderung> Ebdaten_Kalendermonat { get; }
    }
}
