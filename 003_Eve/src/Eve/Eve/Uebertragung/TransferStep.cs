namespace Eve.Uebertragung
{
/// <summary>
/// Gibt an, bis zu welchem Punkt das Senden der Transfers bereits abgeschlossen ist.
/// </summary>
public enum TransferStep
{
/// <summary>
/// Die Meldedaten sind weder gesendet noch quittiert.
/// </summary>
Start = 0,
/// <summary>
/// Die Meldedaten sind gesendet, aber noch nicht quittiert.
/// </summary>
Transferred = 1,
/// <summary>
/// Es wurde eine Rückmeldung vom Empfänger empfangen, welches aber noch nicht quittiert wird.
/// </summary>
ResponseReceived = 2,
/// <summary>
/// Es wurde eine erfolgreiche Rückmeldung vom Empfänger empfangen (d.h. fehlerfrei und ohne Prüfmerkmale).
/// </summary>
SuccessResponseReceived = 3,
/// <summary>
/// Es wurde eine Rückmeldung vom Empfänger empfangen und erfolgreich im System verarbeitet.
/// </summary>
ResponseProcessed = 4
}
}
