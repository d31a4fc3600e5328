using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Oluemp.KomServer
{
    /// <summary>
    /// Die ITSG-Zertifikate (OSTC) für die Ver- und Entschlüsselung der Nachrichten an den Kommunikationsserver.
    /// </summary>
    public interface IOstcCertificates
    {
        /// <summary>
        /// Liefert das öffentliche Zertifikat des Teilnehmers mit der Betriebsnummer <paramref name="betriebsnummer"/>
        /// oder null, wenn keines hinterlegt ist.
        /// </summary>
        X509Certificate2 GetCertificate(string betriebsnummer);

        /// <summary>
        /// Liefert die eigenen Zertifikate (mit privatem Schlüssel) des Absenders <paramref name="betriebsnummer"/>,
        /// das aktuelle zuerst.
        /// </summary>
        IReadOnlyList<X509Certificate2> GetPrivateCertificates(string betriebsnummer);
    }
}
