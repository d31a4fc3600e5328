namespace Eve.MeldeDaten
{
/// <summary>
/// Aktion
/// </summary>
public enum ImportAction
{
/// <summary>
/// Import
/// </summary>
Import = 0,
/// <summary>
/// Ignorieren
/// </summary>
Ignore = 1,
/// <summary>
/// Abbrechen
/// </summary>
Cancel = 2
}
}
