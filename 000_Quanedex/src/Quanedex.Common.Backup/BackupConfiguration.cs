using System.Net;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Die Verbindungseinstellungen nach den Netzwerk-Einstellungen des Konfigurators.
    /// </summary>
    public class BackupConfiguration : IBackupConfiguration
    {
        public IWebProxy CreateProxy()
        {
            return DInetConnection.CreateProxy();
        }
    }
}
