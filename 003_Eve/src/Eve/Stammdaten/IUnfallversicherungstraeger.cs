namespace Eve.Stammdaten
{
/// <summary>
/// Eine allgemeine Schnittstelle für den Zugriff auf die Unfallversicherungsträgerdaten aus einer Datenbank. Zuhilfenahme
/// der Betriebsnummer kann die Stammdatenzeile geholt werden.
/// </summary>
public interface IUnfallversicherungstraeger
{
/// <summary>
/// Ermittelt Unfallversicherungsträgerinformationen zu der Betriebsnummer.
/// </summary>
/// <param name="betriebsnummer">
/// Ermittelt die Informationen zu der Betriebsnummer des Unfallversicherungsträgers.
/// </param>
/// <returns>Unfallversicherungsträgerinformationen zu der Betriebsnummer.</returns>
UnfallversicherungstraegerInfo this[string betriebsnummer] { get; }
}
}
