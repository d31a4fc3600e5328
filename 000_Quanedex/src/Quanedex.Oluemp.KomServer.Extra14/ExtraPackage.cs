using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using ExtraStandard;
using ExtraStandard.Extra14;

namespace Quanedex.Oluemp.KomServer.Extra14
{
    /// <summary>
    /// Ein Paket (<see cref="PackageResponseType"/>) aus der Antwort des Kommunikationsservers. PKCS#7-verschlüsselte
    /// Daten werden mit den Absenderzertifikaten entschlüsselt; misslingt das, steht der Fehler in <see cref="Flags"/>.
    /// </summary>
    internal sealed class ExtraPackage : IExtraPackage
    {
        public ExtraPackage(PackageResponseType package, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            var header = package.PackageHeader;
            ReceiverId = header?.Receiver?.ReceiverID?.Value;
            ResponseId = header?.ResponseDetails?.ResponseID?.Value;
            DataName = package.PackagePlugIns?.Any?.OfType<DataSourceType>().FirstOrDefault()?.DataContainer?.name;

            var flags = header?.GetFlags().Select(x => x.AsExtraFlag()).ToList() ?? new List<ExtraFlag>();
            var data = package.PackageBody?.Items?.OfType<DataType1>().Select(x => x.Item).OfType<Base64CharSequenceType>().FirstOrDefault()?.Value;
            if (data != null && IsEncrypted(package))
            {
                try
                {
                    data = ExtraPkcs7.Decrypt(data, decryptionCertificates);
                }
                catch (Exception ex)
                {
                    flags.Add(new ExtraFlag(null, $"Das Paket {ResponseId} konnte nicht entschlüsselt werden: {ex.Message}", ExtraFlagWeight.Error));
                    data = null;
                }
            }

            ResponseData = data;
            Flags = flags;
        }

        public string DataName { get; }

        public string ReceiverId { get; }

        public string ResponseId { get; }

        public byte[] ResponseData { get; }

        public IReadOnlyCollection<ExtraFlag> Flags { get; }

        private static bool IsEncrypted(PackageResponseType package)
        {
            return package.PackagePlugIns?.Any?.OfType<DataTransformsType>()
                .SelectMany(x => x.Encryption ?? new EncryptionType[0])
                .Any(x => x.Algorithm?.id == ExtraEncryption.Pkcs7) == true;
        }
    }
}
