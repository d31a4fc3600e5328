using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Portable.Licensing;
using Quanedex.LicenseManager.Models;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Was die gültigen Lizenzen freischalten: Module und Arbeitsplätze.
    /// </summary>
    public sealed class LicenseQuery
    {
        private readonly List<License> _licenses;

        public LicenseQuery()
            : this(LicenseStore.Load())
        {
        }

        public LicenseQuery(IEnumerable<License> licenses)
        {
            _licenses = licenses.Where(x => LicenseManagement.GetStatus(x, DateTime.Now) == ActivationStatus.Active).ToList();
        }

        public bool IsActive => _licenses.Count != 0;

        /// <summary>
        /// Ob nur Demoversionen freigeschaltet sind; null ohne gültige Lizenz.
        /// </summary>
        public bool? IsTrial => IsActive ? _licenses.All(x => x.Type == LicenseType.Trial) : (bool?)null;

        /// <summary>
        /// Die Zahl der Arbeitsplätze (mindestens einer).
        /// </summary>
        public int Seats => Math.Max(1, _licenses.Select(x => x.Quantity).DefaultIfEmpty(1).Max());

        public bool HasModule(string moduleId) => GetModuleLicense(moduleId) != null;

        public ModuleLicense GetModuleLicense(string moduleId)
        {
            return _licenses
                .Where(x => x.ProductFeatures.Contains(moduleId))
                .Select(x => new ModuleLicense(x.ProductFeatures.Get(moduleId), x.Type == LicenseType.Trial, x.Expiration))
                .OrderBy(x => x.IsEvaluation)
                .FirstOrDefault();
        }

        /// <summary>
        /// Die Art der Lizenz, die das Modul freischaltet (eine Vollversion vor einer Demoversion), oder null.
        /// </summary>
        public LicenseType? GetModuleLicenseType(string moduleId)
        {
            return _licenses
                .Where(x => x.ProductFeatures.Contains(moduleId))
                .Select(x => (LicenseType?)x.Type)
                .OrderByDescending(x => x == LicenseType.Standard)
                .FirstOrDefault();
        }

        /// <summary>
        /// Der Name der Produktvariante, die die Lizenzen freischalten, oder null.
        /// </summary>
        public string OfficeVariant => LicenseCompatibility.GetOfficeVariantText(GetModuleValue(LicenseCompatibility.OfficeVariantModuleId));

        /// <summary>
        /// Die Kennungen aller freigeschalteten Module.
        /// </summary>
        public IReadOnlyList<string> GetModuleIds()
        {
            return _licenses.SelectMany(x => x.ProductFeatures.GetAll().Keys).Distinct().OrderBy(x => x).ToList();
        }

        public string GetModuleValue(string moduleId) => GetModuleLicense(moduleId)?.Value;

        /// <summary>
        /// Das Ablaufdatum eines Moduls oder null, wenn es nicht abläuft (oder nicht freigeschaltet ist).
        /// </summary>
        public DateTime? GetModuleExpiration(string moduleId)
        {
            var module = GetModuleLicense(moduleId);
            return module == null || module.Expiration == DateTime.MaxValue ? (DateTime?)null : module.Expiration;
        }

        public string GenerateModuleInfoString()
        {
            var text = new StringBuilder();
            text.AppendLine($"Freigeschaltete Module ({Seats} Arbeitsplätze):");
            foreach (var moduleId in GetModuleIds())
            {
                var module = GetModuleLicense(moduleId);
                text.Append($"- {moduleId}: {module.Value}");
                text.Append(module.IsEvaluation ? " (Demoversion)" : string.Empty);
                text.AppendLine(module.Expiration == DateTime.MaxValue ? string.Empty : $", gültig bis {module.Expiration:dd.MM.yyyy}");
            }

            return text.ToString();
        }
    }
}
