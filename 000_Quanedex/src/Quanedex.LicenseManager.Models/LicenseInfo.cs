using System;
using System.Collections.Generic;

namespace Quanedex.LicenseManager.Models
{
    /// <summary>
    /// Die Angaben einer Lizenz: Kennung und die freigeschalteten Module mit ihren Werten.
    /// </summary>
    public class LicenseInfo
    {
        public Guid ID { get; set; }

        public IDictionary<string, string> Modules { get; set; } = new Dictionary<string, string>();
    }
}
