using System.Net;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Die Verbindungseinstellungen eines Datensicherungsspeichers.
    /// </summary>
    public interface IBackupConfiguration
    {
        IWebProxy CreateProxy();
    }
}
