using System;
using System.Net;

namespace Quanedex.Common
{
    /// <summary>
    /// Verbindungen ins Internet nach den Netzwerk-Einstellungen des Konfigurators (Proxyserver, Zeitüberschreitung).
    /// </summary>
    public static class DInetConnection
    {
        /// <summary>
        /// Der eingestellte HTTP-Proxyserver. Ohne eigenen Proxyserver und bei SOCKS-Proxys, die WebRequest nicht
        /// beherrscht, gilt die Voreinstellung des Systems.
        /// </summary>
        public static IWebProxy CreateProxy()
        {
            if (!DConfiguration.SysProxyEnabled || DConfiguration.SysProxyType != DSystemProxyType.Http
                || string.IsNullOrEmpty(DConfiguration.SysProxyServer))
            {
                return WebRequest.DefaultWebProxy;
            }

            var proxy = new WebProxy(DConfiguration.SysProxyServer, DConfiguration.SysProxyPort);
            if (DConfiguration.SysProxyNeedsAuth)
            {
                proxy.Credentials = new NetworkCredential(DConfiguration.SysProxyUser, DConfiguration.SysProxyPwd);
            }

            return proxy;
        }

        /// <summary>
        /// Eine Anfrage an <paramref name="uri"/> über den eingestellten Proxyserver mit der eingestellten Zeitüberschreitung.
        /// </summary>
        public static WebRequest CreateWebRequest(Uri uri)
        {
            var request = WebRequest.Create(uri);
            request.Proxy = CreateProxy();
            request.Timeout = DConfiguration.SysConnectionTimeout * 1000;
            return request;
        }

        /// <summary>
        /// Ein <see cref="WebClient"/>, der über den eingestellten Proxyserver geht.
        /// </summary>
        public static WebClient CreateWebClient()
        {
            return new WebClient { Proxy = CreateProxy() };
        }
    }
}
