// Stand-in for Quanedex.Elster.Eric (EricZertifikatsspeicher): the certificate store that ERiC opens with
// EricGetHandleToCertificate: a software certificate file (.pfx/.p12) or a PKCS#11 driver of a stick or card. The
// stand-in reaches no PKCS#11 device: a driver path finds no token, as ERiC does when none is plugged in.
using System;
using System.IO;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Zertifikatsspeicher: Software-Zertifikat (PFX-Datei) oder PKCS#11-Treiber eines Sicherheitssticks bzw. einer Signaturkarte.
    /// </summary>
    public class EricZertifikatsspeicher
    {
        public EricZertifikatsspeicher(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new EricException(EricException.FehlerParameter, "Es wurde kein Pfad zum Zertifikatsspeicher angegeben.");
            Path = path;
        }

        /// <summary>
        /// Pfad der PFX-Datei bzw. des PKCS#11-Treibers.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Öffnet das Zertifikat des Speichers.
        /// </summary>
        /// <returns>Das Zertifikat, das nach Gebrauch freigegeben werden muss.</returns>
        public EricZertifikat Open()
        {
            if (!File.Exists(Path))
                throw new EricException(EricException.FehlerKeinToken, $"Der Zertifikatsspeicher {Path} wurde nicht gefunden.");

            var extension = System.IO.Path.GetExtension(Path);
            if (!string.Equals(extension, ".pfx", StringComparison.OrdinalIgnoreCase) && !string.Equals(extension, ".p12", StringComparison.OrdinalIgnoreCase))
                throw new EricException(EricException.FehlerKeinToken, $"Über den Treiber {System.IO.Path.GetFileName(Path)} wurde kein Sicherheitstoken gefunden.");

            return new EricZertifikat(File.ReadAllBytes(Path));
        }
    }
}
