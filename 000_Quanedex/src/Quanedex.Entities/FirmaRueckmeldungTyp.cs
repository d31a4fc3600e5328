namespace Quanedex.Entities
{
    /// <summary>
    /// Die Art einer Rückmeldung an eine Firma.
    /// </summary>
    public enum FirmaRueckmeldungTyp
    {
        /// <summary>
        /// Rückmeldung der Eingabeprüfung zu Meldungen der Sozialversicherung (DSRA, DSKK).
        /// </summary>
        EingabepruefungSv = 1,

        /// <summary>
        /// Rückmeldung der Eingabeprüfung zu UV-Meldungen (DSKK der Unfallversicherung).
        /// </summary>
        EingabepruefungUV = 2,

        /// <summary>
        /// Rückmeldung des Abgleichs der UV-Meldungen (DBBM).
        /// </summary>
        EingabepruefungUVAbgleich = 3,

        /// <summary>
        /// Rückmeldung zu Erstattungsanträgen nach dem Aufwendungsausgleichsgesetz.
        /// </summary>
        AAG = 4,

        /// <summary>
        /// Anforderung einer gesonderten Meldung (Abgabegrund 57).
        /// </summary>
        GM_57 = 5,
    }
}
