namespace Eve.MeldeDaten.Archivdruck
{
/// <summary>
/// Die unterstützten Verfahrenskürzel.
/// </summary>
public enum VerfahrensKuerzel
{
/// <summary>
/// Unbekanntes Verfahren.
/// </summary>
None = 0,
DUA = 1,
BNA = 2,
EEL = 3,
AAG = 4,
BEA = 5,
ENA = 6,
ENR = 7,
LSA = 8,
LSB = 9,
SAG = 10,
VSA = 11
}
}
