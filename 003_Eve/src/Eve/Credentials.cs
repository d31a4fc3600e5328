using System.Net;
using Quanedex.Common;

namespace Eve
{
    /// <summary>
    /// Die Anmeldedaten der Eve-Bibliothek bei den Diensten, die sie nutzt.
    /// </summary>
    public static class Credentials
    {
        /// <summary>
        /// Die Anmeldung beim Zertifizierungsdienst (OSTC, Version 1) des ITSG-Trustcenters: die antragstellende
        /// Software meldet sich mit ihrem Produktnamen an.
        /// </summary>
        public static ICredentials OstcV1 => new NetworkCredential(DOffice.Product, string.Empty);
    }
}
