/*
 * Names the three steps of an Extra SV transfer: send, query response, acknowledge.
 */
namespace Eve.Uebertragung.ExtraSvMeldung
{
public enum ExtraSvStep
{
SendMessage,
QueryResponse,
Acknowledge
}
}
