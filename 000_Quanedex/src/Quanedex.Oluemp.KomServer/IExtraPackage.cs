using System.Collections.Generic;
using ExtraStandard;

namespace Quanedex.Oluemp.KomServer
{
    /// <summary>
    /// Ein vom Kommunikationsserver abgeholtes Paket (eine Rückmeldung).
    /// </summary>
    public interface IExtraPackage
    {
        /// <summary>Ruft den Namen des Datencontainers (Dateiname der Rückmeldung) ab.</summary>
        string DataName { get; }

        /// <summary>Ruft die Betriebsnummer des Empfängers der Rückmeldung ab.</summary>
        string ReceiverId { get; }

        /// <summary>Ruft die ID der Rückmeldung ab, mit der ihr Empfang quittiert wird.</summary>
        string ResponseId { get; }

        /// <summary>Ruft die entschlüsselten Daten der Rückmeldung ab (null, wenn das Paket keine enthält).</summary>
        byte[] ResponseData { get; }

        /// <summary>Ruft die Meldungen des Servers zu diesem Paket ab.</summary>
        IReadOnlyCollection<ExtraFlag> Flags { get; }
    }
}
