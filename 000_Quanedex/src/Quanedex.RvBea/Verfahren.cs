namespace Quanedex.RvBea
{
    /// <summary>
    /// Das rvBEA-Verfahren einer XML-Datei (Wurzelelement bzw. Verfahrensmerkmal im Vorlaufsatz).
    /// </summary>
    public enum Verfahren
    {
        /// <summary>Keine rvBEA-Datei.</summary>
        Unbekannt,

        /// <summary>Registrierung für den Bescheinigungsabruf.</summary>
        Registrierung,

        /// <summary>Bescheinigungen.</summary>
        Bescheinigung,

        /// <summary>Verfahren A100 (Drittutility).</summary>
        A100,

        /// <summary>Verfahren A101.</summary>
        A101,

        /// <summary>Verfahren A104 (Antwort auf A101).</summary>
        A104,

        /// <summary>Verfahren A131.</summary>
        A131,

        /// <summary>Verfahren A133 (Antwort auf A131).</summary>
        A133,
    }
}
