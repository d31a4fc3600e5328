using System.Collections.Generic;
using Quanedex.Entities;
using Eve.MeldeDaten;
using ExtraStandard;

namespace Eve.Uebertragung.Extra14
{
    /// <summary>
    /// Ergebnis der Verarbeitung von Rückmeldungen durch den <see cref="MessageResponseHandler"/>.
    /// </summary>
    public class ExtraMessageResponseResult
    {
        public ExtraMessageResponseResult(
            IEnumerable<ExtraQueryProcessingResult> queryProcessingResults,
            IDictionary<EveDatenSendung, EveFileInfo> transmissionsToFiles)
        {
            QueryProcessingResults = new List<ExtraQueryProcessingResult>(queryProcessingResults ?? new ExtraQueryProcessingResult[0]);
            TransmissionsToFiles = transmissionsToFiles ?? new Dictionary<EveDatenSendung, EveFileInfo>();
        }

        /// <summary>
        /// Die Ergebnisse, die quittiert werden müssen.
        /// </summary>
        public IReadOnlyCollection<ExtraQueryProcessingResult> QueryProcessingResults { get; private set; }

        /// <summary>
        /// Die Datensendungen mit der ihnen zugeordneten Rückmeldedatei.
        /// </summary>
        public IDictionary<EveDatenSendung, EveFileInfo> TransmissionsToFiles { get; private set; }

        /// <summary>
        /// Die Anfrage soll im Blob-Speicher abgelegt werden.
        /// </summary>
        public bool SaveToBlob { get; set; }
    }
}
