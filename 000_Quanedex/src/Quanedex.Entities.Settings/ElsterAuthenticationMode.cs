namespace Quanedex.Entities.Settings
{
    /// <summary>
    /// Die Art, wie sich das Programm bei ELSTER ausweist.
    /// </summary>
    public enum ElsterAuthenticationMode
    {
        /// <summary>Kein ELSTER-Zertifikat hinterlegt.</summary>
        None = 0,

        /// <summary>Wie <see cref="None"/>.</summary>
        Off = None,

        /// <summary>Kein eigenes Zertifikat, nur die sichere ELSTER-Übermittlung (wie <see cref="None"/>).</summary>
        SecureElster = None,

        /// <summary>Softwarezertifikat (ELSTER-Basis), als Zertifikatsdatei im Zertifikatsspeicher.</summary>
        Basic = 1,

        /// <summary>Wie <see cref="Basic"/>.</summary>
        CertFile = Basic,

        /// <summary>Zertifikat verwenden (wie <see cref="Basic"/>).</summary>
        UseCert = Basic,

        /// <summary>Benutzerkonto mit Zertifikatsdatei (wie <see cref="Basic"/>).</summary>
        Username = Basic,

        /// <summary>Signaturkarte oder Sicherheitsstick (ELSTER-Plus).</summary>
        Plus = 2,

        /// <summary>Wie <see cref="Plus"/>.</summary>
        Smartcard = Plus,

        /// <summary>Das Zertifikat des Absenders (Online-Versand).</summary>
        Absender = 3,
    }
}
