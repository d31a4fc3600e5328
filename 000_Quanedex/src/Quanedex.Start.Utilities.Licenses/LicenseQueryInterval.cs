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
            if (interval == DLicenseQueryInterval.Never)
            {
                return false;
            }

            if (lastQuery == null || lastQuery > now)
            {
                return true;
            }

            var last = lastQuery.Value;
            switch (interval)
            {
                case DLicenseQueryInterval.Daily:
                    return now.Date > last.Date;
                case DLicenseQueryInterval.Weekly:
                    return now - last >= TimeSpan.FromDays(7);
                default:
                    return now >= last.AddMonths(1);
            }
        }
    }
}
