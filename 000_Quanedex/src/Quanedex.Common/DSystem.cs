using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;

namespace Quanedex.Common
{
    public static class DSystem
    {
        /// <summary>
        /// Die Dateiversion des laufenden Programms (ohne Programm, z. B. unter einem Testlauf: die dieser Bibliothek).
        /// </summary>
        public static string Fileversion =>
            FileVersionInfo.GetVersionInfo((Assembly.GetEntryAssembly() ?? typeof(DSystem).Assembly).Location).FileVersion;

        public static bool IsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Beendet das Programm, wenn es bereits läuft; sonst merkt es sich den laufenden Prozess.
        /// </summary>
        public static void IsAppStartedExit()
        {
            var pidFile = Path.Combine(Path.GetTempPath(), AppDomain.CurrentDomain.FriendlyName + ".pid");
            var current = Process.GetCurrentProcess();
            if (File.Exists(pidFile) && int.TryParse(File.ReadAllText(pidFile), out var pid) && pid != current.Id && IsRunning(pid))
            {
                DDialog.MsgWarning("Das Programm ist bereits gestartet.");
                Environment.Exit(0);
            }

            File.WriteAllText(pidFile, current.Id.ToString());
        }

        private static bool IsRunning(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
