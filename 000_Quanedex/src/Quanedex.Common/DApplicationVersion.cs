namespace Quanedex.Common
{
    public static class DApplicationVersion
    {
        /// <summary>
        /// Die Version des laufenden Programms (Dateiversion, z. B. "24.1.0.3").
        /// </summary>
        public static string GetCurrentVersionString()
        {
            return DSystem.Fileversion;
        }
    }
}
