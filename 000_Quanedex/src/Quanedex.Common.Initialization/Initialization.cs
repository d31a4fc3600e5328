using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Common.Initialization
{
    public static class Initialization
    {
        /// <summary>
        /// Richtet die Prüfung der Serverzertifikate ein: ein Zertifikat mit Fehlern wird nur angenommen, wenn die Prüfung
        /// abgeschaltet ist oder sein Fingerabdruck als Ausnahme hinterlegt ist.
        /// </summary>
        public static void InitCertValidation()
        {
            ServicePointManager.ServerCertificateValidationCallback = IsCertificateAccepted;
        }

        private static bool IsCertificateAccepted(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None || SslCertificateGuard.IsSkipping || DConfiguration.OluempSkipCertificateValidation)
            {
                return true;
            }

            var fingerprint = certificate?.GetCertHashString();
            var exceptions = DConfiguration.SysCertExceptionFingerprints ?? string.Empty;
            return fingerprint != null && Array.Exists(exceptions.Split(';'), x => string.Equals(x.Trim(), fingerprint, StringComparison.OrdinalIgnoreCase));
        }
    }
}
