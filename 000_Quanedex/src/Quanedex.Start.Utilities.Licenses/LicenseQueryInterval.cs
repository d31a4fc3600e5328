using System;
using Quanedex.Common;

namespace Quanedex.Start.Utilities.Licenses
{
    /// <summary>
    /// Wann die Lizenzen wieder beim Lizenzserver geprüft werden müssen.
    /// </summary>
    public class LicenseQueryInterval
    {
        public bool IsQueryRequired(DateTime now, DLicenseQueryInterval interval, DateTime? lastQuery)
        {
            if (lastQuery == null || lastQuery > now)
            {
                return true;
            }

            return now.Date > lastQuery.Value.Date;
        }
    }
}
