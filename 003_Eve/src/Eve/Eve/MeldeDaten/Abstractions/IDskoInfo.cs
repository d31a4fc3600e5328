/*
 * Read-only view of Dsko data: Verfahren, sender and receiver Betriebsnummer, creation date and
 * Ersteller.
 */
using System;

namespace Eve.MeldeDaten.Abtractions
{
public interface IDskoInfo
{
string Verfahren { get; }

string BetriebsnummerAbsender { get; }

string BetriebsnummerEmpfaenger { get; }

DateTime Erstellungsdatum { get; }

string Ersteller { get; }
}
}
