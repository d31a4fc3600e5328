// Stand-in for Quanedex.Elster.Eric (EricZertifikatEigenschaften): the properties of one certificate as
// EricHoleZertifikatEigenschaften lists them.
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Eigenschaften eines Zertifikats.
    /// </summary>
    public class EricZertifikatEigenschaften
    {
        private const string Zeitformat = "yyyyMMddHHmmssK";

        internal EricZertifikatEigenschaften(X509Certificate2 zertifikat)
        {
            PublicKeyBitLength = (uint)zertifikat.PublicKey.Key.KeySize;
            Signaturalgorithmus = zertifikat.SignatureAlgorithm.FriendlyName ?? zertifikat.SignatureAlgorithm.Value;
            AusgestelltAm = DateTime.SpecifyKind(zertifikat.NotBefore.ToUniversalTime(), DateTimeKind.Utc).ToString(Zeitformat, CultureInfo.InvariantCulture);
            GueltigBis = DateTime.SpecifyKind(zertifikat.NotAfter.ToUniversalTime(), DateTimeKind.Utc).ToString(Zeitformat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Länge des öffentlichen Schlüssels in Bit.
        /// </summary>
        public uint PublicKeyBitLength { get; }

        /// <summary>
        /// Signaturalgorithmus des Zertifikats.
        /// </summary>
        public string Signaturalgorithmus { get; }

        /// <summary>
        /// Beginn der Gültigkeit (<c>yyyyMMddHHmmssK</c>).
        /// </summary>
        public string AusgestelltAm { get; }

        /// <summary>
        /// Ende der Gültigkeit (<c>yyyyMMddHHmmssK</c>).
        /// </summary>
        public string GueltigBis { get; }
    }
}
