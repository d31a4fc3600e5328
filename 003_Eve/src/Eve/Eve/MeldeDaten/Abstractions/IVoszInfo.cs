/*
 * Read-only view of Vosz data: Verfahrensmerkmal, file number, sender and receiver Betriebsnummer,
 * sender name and creation date.
 */
using System;

namespace Eve.MeldeDaten.Abtractions
{
public interface IVoszInfo
{
string Verfahrensmerkmal { get; }
int Dateinummer { get; }
string BetriebsnummerEmpfaenger { get; }
string BetriebsnummerAbsender { get; }
string NameAbsender { get; }
DateTime Erstellungsdatum { get; }
}
}
