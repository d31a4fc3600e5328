using System;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Ein durch eine Lizenz freigeschaltetes Modul.
    /// </summary>
    public sealed class ModuleLicense
    {
        public ModuleLicense(string moduleId, string value, bool isEvaluation, DateTime expiration)
        {
            ModuleId = moduleId;
            Value = value;
            IsEvaluation = isEvaluation;
            Expiration = expiration;
        }

        public string ModuleId { get; }

        public string Value { get; }

        /// <summary>
        /// Das Modul ist nur zur Probe (Demoversion) freigeschaltet.
        /// </summary>
        public bool IsEvaluation { get; }

        public DateTime Expiration { get; }
    }
}
