using System.Diagnostics;
using System.Threading;

namespace Quanedex.Common.Update.Viewer
{
    /// <summary>
    /// Der Update-Dienst (Quanedex.Updater.Service), der die Update-Einstellungen aus dem Einstellungsspeicher liest.
    /// </summary>
    public class UpdateService
    {
        private const string ServiceProcessName = "Quanedex.Updater.Service";
        private const string ReloadEventName = @"Global\Quanedex.Updater.ReloadConfiguration";

        public bool IsServiceRunning => Process.GetProcessesByName(ServiceProcessName).Length != 0;

        /// <summary>
        /// Fordert den Dienst auf, seine Einstellungen neu zu lesen.
        /// </summary>
        public void ReloadConfiguration()
        {
            if (EventWaitHandle.TryOpenExisting(ReloadEventName, out var reload))
            {
                using (reload)
                {
                    reload.Set();
                }
            }
        }
    }
}
