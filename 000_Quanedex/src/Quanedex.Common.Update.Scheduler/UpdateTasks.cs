using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Quanedex.Common.Update.Scheduler
{
    /// <summary>
    /// Die Aufgabe der Windows-Aufgabenplanung, die nach Updates sucht.
    /// </summary>
    public static class UpdateTasks
    {
        private const string TaskName = "QUANEDEX Update-Suche";

        /// <summary>
        /// Legt die Aufgabe nach den Einstellungen an oder entfernt sie (bei manueller Suche oder ohne Aufgabenplanung).
        /// </summary>
        public static void UpdateTaskSchedulerTask(UpdateTaskConfig config)
        {
            string args;
            if (config.UseTaskScheduler && config.UpdateCheckInterval != CheckInterval.Manual)
            {
                var updater = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Quanedex.Updater.Command.exe");
                args = $"/Create /F /TN \"{TaskName}\" /SC {GetSchedule(config.UpdateCheckInterval)} /TR \"\\\"{updater}\\\" --check-for-updates\"";
            }
            else
            {
                args = $"/Delete /F /TN \"{TaskName}\"";
            }

            using (var process = Process.Start(new ProcessStartInfo("schtasks.exe", args) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"Die Aufgabe \"{TaskName}\" konnte nicht eingerichtet werden (schtasks: {process.ExitCode}).");
                }
            }
        }

        private static string GetSchedule(CheckInterval interval)
        {
            switch (interval)
            {
                case CheckInterval.Hourly:
                    return "HOURLY";
                case CheckInterval.Weekly:
                    return "WEEKLY";
                case CheckInterval.Monthly:
                    return "MONTHLY";
                case CheckInterval.Custom:
                    return "ONLOGON";
                default:
                    return "DAILY";
            }
        }
    }
}
