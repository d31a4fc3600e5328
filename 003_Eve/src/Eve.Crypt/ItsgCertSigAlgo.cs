namespace Eve.Crypt
{
/// <summary>
/// Digest-Algorithmen für das ITSG-Zertifikat
/// </summary>
public enum ItsgCertSigAlgo
{
/// <summary>
/// Signieren mit SHA1-RSA
/// </summary>
Sha1 = 0,

/// <summary>
/// Signieren mit SHA256-RSA
/// </summary>
Sha256 = 1
}
}
