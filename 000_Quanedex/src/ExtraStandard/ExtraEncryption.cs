namespace ExtraStandard
{
    /// <summary>
    /// Verschlüsselungsverfahren (Encryption/Algorithm/@id).
    /// </summary>
    public static class ExtraEncryption
    {
        /// <summary>Keine Verschlüsselung.</summary>
        public const string None = "http://www.extra-standard.de/transforms/encryption/NONE";

        /// <summary>PKCS#7-Verschlüsselung (ITSG-Zertifikate).</summary>
        public const string Pkcs7 = "http://www.extra-standard.de/transforms/encryption/PKCS7";
    }
}
