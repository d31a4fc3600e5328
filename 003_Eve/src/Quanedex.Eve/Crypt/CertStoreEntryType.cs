namespace Eve.Crypt
{
/// <summary>
/// Kennzeichnet das Zertifikat als ELSTER- oder ITSG-Zertifikat
/// </summary>
public enum CertStoreEntryType
{
Elster = 0,
Itsg = 1
}
}
