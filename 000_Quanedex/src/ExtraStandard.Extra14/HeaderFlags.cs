using System.Collections.Generic;
using System.Linq;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Liest die Meldungen aus den Antwortangaben eines Kopfs.
    /// </summary>
    internal static class HeaderFlags
    {
        public static IEnumerable<FlagType> Of(ResponseDetailsType details)
        {
            return details?.Report?.Flag ?? Enumerable.Empty<FlagType>();
        }

        public static IEnumerable<FlagType> ErrorsOf(ResponseDetailsType details)
        {
            return Of(details).Where(ExtraUtilities.IsError);
        }
    }
}
