using System.Collections.Generic;
using System.Linq;
using Quanedex.LicenseManager.Models;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Die Beschreibungen der Module, die eine Lizenz freischaltet.
    /// </summary>
    public static class LicenseModuleInformation
    {
        private static readonly Dictionary<string, string> Names = new Dictionary<string, string>
        {
            { "la", "Lohnabzug" },
            { "nw", "Netzwerk" },
            { "od", "Online-Datensicherung" },
            { "om", "Olümp (Meldungen an die Sozialversicherung)" },
        };

        /// <summary>
        /// Die Beschreibung eines Moduls mit seinem Wert (z. B. der Zahl der Arbeitsplätze); null für ein unbekanntes Modul.
        /// </summary>
        public static string GetDescription(string moduleId, string value)
        {
            if (moduleId == null || !Names.TryGetValue(moduleId, out var name))
            {
                return null;
            }

            return string.IsNullOrEmpty(value) || value == "1" ? name : $"{name} ({value})";
        }

        public static IEnumerable<string> GetDescription(LicenseInfo licenseInfo)
        {
            return licenseInfo.Modules
                .Select(x => GetDescription(x.Key, x.Value))
                .Where(x => x != null);
        }
    }
}
