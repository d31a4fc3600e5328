/*
 * Lists the transfer methods a message can use, with None as the zero value.
 */
namespace Eve.MeldeDaten
{
/// <summary>
/// Vermeldungsarten.
/// </summary>
public enum UebertragungsVerfahren
{
None = 0,
Kks = 1,
ExtraSofortMeldung = 2,
ExtraSvMeldung = 3,
ExtraElenaMeldung = 4,
ElsterMeldung = 5,
ExtraRvBea = 6,
ExtraGkv = 7
}
}
