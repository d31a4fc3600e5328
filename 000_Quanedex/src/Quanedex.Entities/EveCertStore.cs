namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Eintrag des Zertifikatsspeichers: ein Zertifikat (ITSG, ELSTER, ...) oder ein Zertifikatsantrag eines Absenders.
    /// </summary>
    public class EveCertStore
    {
        public virtual int Id { get; set; }

        /// <summary>Schlüssel des Eintrags (derselbe Wert wie <see cref="Id"/>).</summary>
        public virtual int CertStoreId
        {
            get { return Id; }
            set { Id = value; }
        }

        /// <summary>Der Absender, dem das Zertifikat gehört.</summary>
        public virtual AbsenderOnlineversand Absender { get; set; }

        /// <summary>Betriebsnummer, für die das Zertifikat ausgestellt ist.</summary>
        public virtual string CertStoreBn { get; set; }

        /// <summary>Art des Eintrags (Name des Eintragstyps, z. B. "P12").</summary>
        public virtual string CertStoreType { get; set; }

        /// <summary>Der Status.</summary>
        public virtual EveCertStoreStatus Status { get; set; }

        /// <summary>Das Zertifikat mit privatem Schlüssel (PKCS#12).</summary>
        public virtual byte[] CertStoreBlob { get; set; }

        /// <summary>Das Zertifikat ohne privaten Schlüssel (Antwort des Trustcenters).</summary>
        public virtual byte[] CertStoreCert { get; set; }

        /// <summary>Die Zertifikatskette.</summary>
        public virtual byte[] CertStoreChain { get; set; }

        /// <summary>Der private Schlüssel (verschlüsselt).</summary>
        public virtual byte[] CertStoreKey { get; set; }

        /// <summary>Der Zertifikatsantrag (PKCS#10).</summary>
        public virtual byte[] CertStoreP10 { get; set; }

        /// <summary>Das verschlüsselte Kennwort des Zertifikats.</summary>
        public virtual string CertStorePwd { get; set; }

        /// <summary>Die Auftragsnummer des Antrags beim Trustcenter.</summary>
        public virtual string CertStoreRequestId { get; set; }

        /// <summary>Ende der Gültigkeit des Zertifikats (yyyyMMddHHmmss).</summary>
        public virtual string CertStoreEndDate { get; set; }
    }
}
