namespace Quanedex.Entities.Settings
{
    /// <summary>
    /// Die Art, wie sich das Programm bei ELSTER ausweist.
    /// </summary>
    public enum ElsterAuthenticationMode
    {
        /// <summary>Kein ELSTER-Zertifikat hinterlegt.</summary>
        None = 0,

        /// <summary>Softwarezertifikat (ELSTER-Basis), als Zertifikatsdatei im Zertifikatsspeicher.</summary>
        Basic = 1,

        /// <summary>Signaturkarte oder Sicherheitsstick (ELSTER-Plus).</summary>
        Plus = 2,

        /// <summary>Das Zertifikat des Absenders (Online-Versand).</summary>
        Absender = 3,
    }
}
