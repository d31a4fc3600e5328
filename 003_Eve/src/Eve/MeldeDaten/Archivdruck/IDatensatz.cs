/*
 * Read-only view of one record: raw text, origin procedure, identifier, version, error state and
 * data blocks.
 */
using System.Collections.Generic;

namespace Eve.MeldeDaten.Archivdruck
{
public interface IDatensatz
{
MeldeDatensatzDatei Owner { get; }
string Satz { get; }
VerfahrensKuerzel Ursprung { get; }
string Kennung { get; }
bool HasErrors { get; }
string FehlerKennzeichen { get; }
int Version { get; }
IEnumerable<DatenbausteinDbfe> Fehler { get; }
IEnumerable<IDatenbaustein> Datenbausteine { get; }
}
}
