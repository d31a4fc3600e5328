namespace Eve.MeldeDaten.Archivdruck
{
/// <summary>
/// A data block inside a record, located by its Owner plus Offset.
/// </summary>
public interface IDatenbaustein
{
/// <summary>
/// Der aktuelle Datensatz.
/// </summary>
IDatensatz Owner { get; }
/// <summary>
/// Die Byteposition des Datenbausteins im Datensatz.
/// </summary>
int Offset { get; }
}
}
