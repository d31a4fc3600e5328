using System;
namespace Eve.Crypt
{
/// <summary>
/// Modus für den Zertifikatsimport
/// </summary>
[Flags]
public enum CertInstallMode
{
/// <summary>
/// Zero sets no flag. Combine the others with bitwise OR, e.g. InstallUserCertInMachine |
/// ForceInstall gives 0x05.
/// </summary>
Default = 0x00,
/// <summary>
/// Installiere die übergebenen Zertifikate im lokalen Zertifikatsspeicher.
/// </summary>
InstallUserCertInMachine = 0x01,

/// <summary>
/// Installiere das ITSG Zertifikat im lokalen Zertifikatsspeicher.
/// </summary>
InstallItsgCertInMachine = 0x02,
/// <summary>
/// Erzwinge das installiern der übergebenen Zertifikate
/// auch wenn eine ältere Version der Zertifikaten vorhanden ist.
/// </summary>
ForceInstall = 0x04
}
}
