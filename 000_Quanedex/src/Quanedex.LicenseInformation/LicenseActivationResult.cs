using System.Collections.Generic;
using System.Linq;
using Portable.Licensing;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Das Ergebnis einer Lizenz-Aktualisierung: die nun aktiven Lizenzen und was sich gegenüber den bisherigen geändert hat.
    /// </summary>
    public sealed class LicenseActivationResult
    {
        public LicenseActivationResult(IReadOnlyCollection<License> oldLicenses, IReadOnlyList<License> activeLicenses)
        {
            ActiveLicenses = activeLicenses;
            var old = oldLicenses.ToDictionary(x => x.Id);
            var active = activeLicenses.ToDictionary(x => x.Id);
            LicensesToActivate = activeLicenses.Where(x => !old.ContainsKey(x.Id)).ToList();
            LicensesToReplace = activeLicenses.Where(x => old.ContainsKey(x.Id) && old[x.Id].ToString() != x.ToString()).ToList();
            LicensesToDeactivate = oldLicenses.Where(x => !active.ContainsKey(x.Id)).ToList();
        }

        public IReadOnlyList<License> ActiveLicenses { get; }

        public IReadOnlyCollection<License> LicensesToActivate { get; }

        public IReadOnlyCollection<License> LicensesToReplace { get; }

        public IReadOnlyCollection<License> LicensesToDeactivate { get; }

        public bool IsChanged => LicensesToActivate.Count != 0 || LicensesToReplace.Count != 0 || LicensesToDeactivate.Count != 0;
    }
}
