using Portable.Licensing;
using Quanedex.Common;
using Quanedex.LicenseManager.Models;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Überträgt eine Lizenz in die Angaben des bisherigen Lizenzmodells (<see cref="LicenseInfo"/>).
    /// </summary>
    public static class LicenseCompatibility
    {
        /// <summary>
        /// Das Modul, dessen Wert die Produktvariante (z. B. "Professional") nennt.
        /// </summary>
        public const string OfficeVariantModuleId = "variante";

        public static LicenseInfo AsLicenseInfo(License license)
        {
            return new LicenseInfo { ID = license.Id, Modules = license.ProductFeatures.GetAll() };
        }

        /// <summary>
        /// Der Name der Produktvariante der Lizenz oder null, wenn sie keine nennt.
        /// </summary>
        public static string GetOfficeVariantText(LicenseInfo licenseInfo)
        {
            licenseInfo.Modules.TryGetValue(OfficeVariantModuleId, out var variant);
            return GetOfficeVariantText(variant);
        }

        internal static string GetOfficeVariantText(string variant)
        {
            return string.IsNullOrEmpty(variant) ? null : $"{DOffice.Product} {variant}";
        }
    }
}
