using System;
using System.Security.Cryptography.X509Certificates;

namespace Eve.Crypt
{
    /// <summary>
    /// Die angezeigten Eigenschaften eines Zertifikats.
    /// </summary>
    public class CertInfoPoco
    {
        /// <summary>Länge des öffentlichen Schlüssels in Bit.</summary>
        public int PubKeySize { get; set; }

        /// <summary>Der Signaturalgorithmus des Zertifikats.</summary>
        public string SigAlgo { get; set; }

        /// <summary>Beginn der Gültigkeit.</summary>
        public DateTime StartDatum { get; set; }

        /// <summary>Ende der Gültigkeit.</summary>
        public DateTime EndDatum { get; set; }

        /// <summary>Das Zertifikat (mit privatem Schlüssel, wenn einer hinterlegt ist).</summary>
        public X509Certificate2 Certificate { get; set; }
    }
}
