using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Ein Speicher für Datensicherungen (z. B. der Online-Datensicherungsdienst): auflisten, hochladen, herunterladen, löschen.
    /// </summary>
    public interface IBackupStorage
    {
        ConnectionState State { get; }

        IBackupConfiguration Configuration { get; }

        Task OpenAsync(CancellationToken ct);

        void Close();

        Task<IReadOnlyList<OnlineBackupEntry>> GetEntriesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Lädt die Datei <paramref name="inputPath"/> mit dem Kommentar hoch; <paramref name="metadataProviderAction"/> kann
        /// weitere Angaben zur Sicherung ergänzen.
        /// </summary>
        Task<OnlineBackupEntry> UploadAsync(string inputPath, string comment, IBackupTransferProgress progress, Action<IDictionary<string, string>> metadataProviderAction, CancellationToken cancellationToken);

        Task DownloadAsync(string outputPath, OnlineBackupEntry entry, IBackupTransferProgress progress, CancellationToken cancellationToken);

        Task RemoveAsync(OnlineBackupEntry entry, CancellationToken cancellationToken);
    }
}
