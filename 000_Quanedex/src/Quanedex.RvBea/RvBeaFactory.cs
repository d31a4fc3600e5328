using System;
using System.IO;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Liest die rvBEA-Dateien eines Verfahrens.
    /// </summary>
    internal sealed class RvBeaFactory : IRvBeaFactory
    {
        private readonly PayloadInfo _info;

        public RvBeaFactory(PayloadInfo info)
        {
            _info = info;
        }

        public IRvBea FromXml(Stream input)
        {
            var document = Payload.Load(input);
            var info = Payload.GetInfo(document);
            if (info.Verfahren != _info.Verfahren)
            {
                throw new InvalidOperationException(
                    $"Die Datei gehört zum rvBEA-Verfahren {info.Verfahren}, erwartet wurde {_info.Verfahren}.");
            }

            return new RvBeaDokument(document.Root);
        }
    }
}
