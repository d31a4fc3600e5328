using Quanedex.Entities;

namespace Eve.Crypt
{
    /// <summary>
    /// Ein aus dem Zertifikatsspeicher geladener Eintrag.
    /// </summary>
    public class CertStoreLoadResult
    {
        public CertStoreLoadResult(EveCertStore certStoreEntry, bool wasFixed)
        {
            CertStoreEntry = certStoreEntry;
            WasFixed = wasFixed;
        }

        /// <summary>Der Eintrag oder <c>null</c>, wenn keiner gefunden wurde.</summary>
        public EveCertStore CertStoreEntry { get; }

        /// <summary>
        /// Das PKCS#12 des Eintrags wurde aus Zertifikat und privatem Schlüssel neu erstellt; der Eintrag ist geändert
        /// und die Änderung muss noch festgeschrieben werden.
        /// </summary>
        public bool WasFixed { get; }
    }
}
