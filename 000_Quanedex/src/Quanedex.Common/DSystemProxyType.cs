namespace Quanedex.Common
{
    /// <summary>
    /// Die Arten des Proxyservers (<see cref="DConfiguration.SysProxyType"/>), in der Reihenfolge der Auswahl im Konfigurator.
    /// </summary>
    public static class DSystemProxyType
    {
        /// <summary>
        /// Kein eigener Proxyserver: die Voreinstellung des Systems gilt.
        /// </summary>
        public const int AppDefault = 0;

        public const int Socks4 = 1;

        public const int Socks4a = 2;

        public const int Socks5 = 3;

        public const int Http = 4;
    }
}
