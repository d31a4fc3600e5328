using System;

namespace Quanedex.Common
{
    public static class DApplicationModeInfo
    {
        /// <summary>
        /// SQL Server (Netzwerk oder LocalDB) gibt es nur unter Windows.
        /// </summary>
        public static bool IsSqlServerAllowed => Environment.OSVersion.Platform == PlatformID.Win32NT;
    }
}
