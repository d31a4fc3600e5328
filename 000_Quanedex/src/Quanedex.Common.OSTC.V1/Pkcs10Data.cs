namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Ein Zertifikatsrequest (PKCS#10) mit seinem privaten Schlüssel.
    /// </summary>
    public class Pkcs10Data
    {
        /// <summary>Der Request, DER-codiert (die .p10-Datei an das Trustcenter).</summary>
        public byte[] CertRequestDer { get; set; }

        /// <summary>Der Request, PEM-codiert (.csr).</summary>
        public string CertRequestPem { get; set; }

        /// <summary>Der private Schlüssel, PEM-codiert und mit dem Zertifikatskennwort verschlüsselt (.key).</summary>
        public string PrivateKeyPem { get; set; }

        /// <summary>Der Hashwert des öffentlichen Schlüssels (hexadezimal), der auf dem Antrag steht.</summary>
        public string PublicKeyHash { get; set; }
    }
}
