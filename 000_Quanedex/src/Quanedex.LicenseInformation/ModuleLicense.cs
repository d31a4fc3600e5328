using System;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Ein durch eine Lizenz freigeschaltetes Modul.
    /// </summary>
    public sealed class ModuleLicense
    {
        public ModuleLicense(string value, bool isEvaluation, DateTime expiration)
        {
            Value = value;
            IsEvaluation = isEvaluation;
            Expiration = expiration;
        }

        public string Value { get; }

        /// <summary>
        /// Das Modul ist nur zur Probe (Demoversion) freigeschaltet.
        /// </summary>
        public bool IsEvaluation { get; }

        public DateTime Expiration { get; }
    }
}
