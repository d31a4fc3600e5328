namespace Eve.Crypt
{
/// <summary>
/// Kennzeichnet das Zertifikat als ELSTER- oder ITSG-Zertifikat
/// </summary>
public enum CertStoreEntryType
{
Elster = 0,

/// <summary>
/// ITSG-Zertifikat als PKCS#12; der Name ist zugleich der Eintragstyp in der Datenbank.
/// </summary>
P12 = 1,

/// <summary>
/// Vorübergehender Eintrag für ein vom Anwender ausgewähltes Zertifikat (wird nicht gespeichert).
/// </summary>
SelfCert = 2
}
}
