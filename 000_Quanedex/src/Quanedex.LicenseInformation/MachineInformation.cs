using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Quanedex.Common;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Die Hardware-Kennung des Rechners, an die eine Lizenz-Aktivierung gebunden ist.
    /// </summary>
    public sealed class MachineInformation
    {
        public MachineInformation()
            : this(DConfiguration.UseMachineNameAsHardwareId)
        {
        }

        /// <param name="useComputerName">Der Rechnername statt der Netzwerkadapter und Prozessoren als Kennung.</param>
        public MachineInformation(bool useComputerName)
        {
            HardwareId = useComputerName ? Environment.MachineName.ToUpperInvariant() : ComputeHardwareId();
        }

        public string HardwareId { get; }

        public override string ToString() => HardwareId;

        private static string ComputeHardwareId()
        {
            var adapters = NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(x => x.GetPhysicalAddress().ToString())
                .OrderBy(x => x, StringComparer.Ordinal);
            var source = string.Join("|", adapters) + "|" + Environment.ProcessorCount;
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                var hex = string.Concat(hash.Take(8).Select(b => b.ToString("X2")));
                return string.Join("-", Enumerable.Range(0, 4).Select(i => hex.Substring(i * 4, 4)));
            }
        }
    }
}
