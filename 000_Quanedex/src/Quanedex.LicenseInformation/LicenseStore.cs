using System.Collections.Generic;
using System.IO;
using System.Linq;
using Portable.Licensing;
using Quanedex.Common;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Die gespeicherten Lizenzen: je eine Datei im Verzeichnis "Lizenzen" des Konfigurationsverzeichnisses.
    /// </summary>
    public static class LicenseStore
    {
        private static string LicenseDir => Path.Combine(DConfiguration.SysConfigDir, "Lizenzen");

        public static IEnumerable<License> Load()
        {
            if (!Directory.Exists(LicenseDir))
            {
                return Enumerable.Empty<License>();
            }

            return Directory.GetFiles(LicenseDir, "*.lic").OrderBy(x => x).Select(file =>
            {
                using (var input = File.OpenRead(file))
                {
                    return License.Load(input);
                }
            }).ToList();
        }

        public static void Save(IEnumerable<License> licenses)
        {
            Directory.CreateDirectory(LicenseDir);
            foreach (var file in Directory.GetFiles(LicenseDir, "*.lic"))
            {
                File.Delete(file);
            }

            foreach (var license in licenses)
            {
                using (var output = File.Create(Path.Combine(LicenseDir, license.Id + ".lic")))
                {
                    license.Save(output);
                }
            }
        }
    }
}
