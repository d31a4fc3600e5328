namespace Quanedex.Entities.Enums
{
    /// <summary>
    /// Der Stand der Abfrage von Mitgliedsdaten beim UV-Stammdatendienst.
    /// </summary>
    public enum UVMessageStatus
    {
        /// <summary>
        /// Noch nicht bearbeitet, keine Rückmeldung vorhanden.
        /// </summary>
        UnbearbeitetOhneRueckmeldung = 0,

        /// <summary>
        /// Die Mitgliedsdaten sind für eine Anfrage nicht vollständig.
        /// </summary>
        Unvollstaendig = 1,

        /// <summary>
        /// Die Anfrage ist versandt, ihre Verarbeitungsbestätigung steht aus.
        /// </summary>
        AwaitRequest = 2,

        /// <summary>
        /// Die Anfrage ist angenommen; es wird auf die Stammdaten gewartet.
        /// </summary>
        Sent = 3,

        /// <summary>
        /// Die Stammdaten sind zurückgemeldet.
        /// </summary>
        RückmeldungVorhanden = 4,

        /// <summary>
        /// Die Anfrage wurde mit Fehlern abgewiesen.
        /// </summary>
        Failed = 5,

        /// <summary>
        /// Die Stornierung einer Anfrage ist versandt, ihre Verarbeitungsbestätigung steht aus.
        /// </summary>
        AwaitStorno = 6,

        /// <summary>
        /// Die Anfrage wird zurückgezogen; die Bestätigung der Stornierung steht aus.
        /// </summary>
        Retracted = 7,

        /// <summary>
        /// Die Stornierung ist angenommen.
        /// </summary>
        SentRetraction = 8,

        /// <summary>
        /// Die Stornierung wurde mit Fehlern abgewiesen.
        /// </summary>
        FailedRetraction = 9,
    }
}
