using System.Collections.Generic;
using ExtraStandard;

namespace Quanedex.Oluemp.KomServer.Extra14
{
    /// <summary>
    /// Die Antwort des Kommunikationsservers auf eine Anfrage: Meldungen zur Anfrage und die bereitgestellten Pakete.
    /// </summary>
    public class ExtraQueryResponse
    {
        public ExtraQueryResponse(IReadOnlyCollection<ExtraFlag> flags, IReadOnlyCollection<IExtraPackage> packages)
        {
            Flags = flags;
            Packages = packages;
        }

        /// <summary>Ruft die Meldungen des Servers zur Anfrage ab.</summary>
        public IReadOnlyCollection<ExtraFlag> Flags { get; }

        /// <summary>Ruft die abgeholten Pakete ab (leer, wenn keine bereitstehen oder die Anfrage fehlschlug).</summary>
        public IReadOnlyCollection<IExtraPackage> Packages { get; }
    }
}
