using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Prüft die Zertifikatsketten der Server, mit denen das Programm verbunden wird.
    /// </summary>
    public static class CertificateHelper
    {
        /// <summary>
        /// Die Organisation (O=) der Stammzertifikate, denen die Server der Kommunikationspartner vertrauen lassen.
        /// </summary>
        public static readonly string[] ATOSOrigin = { "Atos" };

        /// <summary>
        /// Ob das Stammzertifikat der Kette von einer der Organisationen ausgestellt ist.
        /// </summary>
        public static bool ContainsTrustedRoot(X509Chain chain, string[] organizations)
        {
            var root = chain?.ChainElements.Cast<X509ChainElement>().LastOrDefault()?.Certificate;
            var organization = root?.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines).Split('\n')
                .Select(x => x.Trim())
                .FirstOrDefault(x => x.StartsWith("O=", StringComparison.OrdinalIgnoreCase))?.Substring(2);
            return organization != null && organizations.Any(x => organization.StartsWith(x, StringComparison.OrdinalIgnoreCase));
        }
    }
}
