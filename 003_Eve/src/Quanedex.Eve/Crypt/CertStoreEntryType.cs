namespace Eve.Crypt
{
/// <summary>
/// Kennzeichnet das Zertifikat als ELSTER- oder ITSG-Zertifikat
/// </summary>
public enum CertStoreEntryType
{
Elster = 0,
Itsg = 1,

/// <summary>
/// ELSTER-Zertifikat (wie <see cref="Elster"/>).
/// </summary>
ElsterCert = Elster,

/// <summary>
/// ITSG-Zertifikat (wie <see cref="Itsg"/>).
/// </summary>
ItsgCert = Itsg,

/// <summary>
/// ITSG-Zertifikat als PKCS#12 (wie <see cref="Itsg"/>).
/// </summary>
P12 = Itsg,

/// <summary>
/// ITSG-Zertifikat als X.509 mit privatem Schlüssel (wie <see cref="Itsg"/>).
/// </summary>
PX509 = Itsg,

/// <summary>
/// Vorübergehender Eintrag für ein vom Anwender ausgewähltes Zertifikat (wird nicht gespeichert).
/// </summary>
SelfCert = 2
}
}
