using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Quanedex.Common;

namespace Quanedex.Start.Utilities
{
    /// <summary>
    /// Die Registrierung der OCX-Steuerelemente (*.ocx im Installationsverzeichnis) in der Registry.
    /// </summary>
    public static class OcxControlRegistration
    {
        private const string OcxKey = DConfiguration.InstallKey + @"\Ocx";

        /// <summary>
        /// Ob jedes Steuerelement mit seinem Pfad registriert ist.
        /// </summary>
        public static bool ValidateRegistration()
        {
            return GetControls().All(IsRegistered);
        }

        /// <summary>
        /// Registriert die Steuerelemente; ohne <paramref name="registerAllControls"/> nur die nicht registrierten.
        /// </summary>
        public static void RegisterControls(bool registerAllControls)
        {
            foreach (var control in GetControls().Where(x => registerAllControls || !IsRegistered(x)))
            {
                Registry.SetValue(OcxKey + @"\" + Path.GetFileNameWithoutExtension(control), "Path", control);
            }
        }

        private static IEnumerable<string> GetControls()
        {
            var installDir = DConfiguration.SysInstallDir;
            return installDir != null && Directory.Exists(installDir) ? Directory.GetFiles(installDir, "*.ocx") : new string[0];
        }

        private static bool IsRegistered(string control)
        {
            var registered = (string)Registry.GetValue(OcxKey + @"\" + Path.GetFileNameWithoutExtension(control), "Path", null);
            return string.Equals(registered, control, StringComparison.OrdinalIgnoreCase);
        }
    }
}
