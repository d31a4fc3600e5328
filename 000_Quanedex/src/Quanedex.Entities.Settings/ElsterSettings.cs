namespace Quanedex.Entities.Settings
{
    /// <summary>
    /// Die ELSTER-Einstellungen der Datenübermittlung (Teil von <see cref="Quanedex.Entities.EveSettings"/>).
    /// </summary>
    public class ElsterSettings
    {
        /// <summary>Wie sich das Programm bei ELSTER ausweist.</summary>
        public virtual ElsterAuthenticationMode Mode { get; set; }

        /// <summary>Die Signaturkarte bzw. der Sicherheitsstick für die Signatur.</summary>
        public virtual CertificateSelectorSig SignatureCertificate { get; set; }

        /// <summary>Die Karte bzw. der Stick für die Verschlüsselung.</summary>
        public virtual CertificateSelectorEnc EncryptionCertificate { get; set; }
    }
}
