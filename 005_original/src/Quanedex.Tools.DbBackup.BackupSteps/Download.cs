using System.Threading;
using System.Threading.Tasks;
using Quanedex.Common.Backup;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Lädt eine Sicherung aus dem Datensicherungsspeicher in eine Datei herunter.
	/// </summary>
	public class Download : BackupStep
	{
		private readonly IBackupStorage _storage;
		private readonly OnlineBackupEntry _entry;
		private readonly string _outputPath;

		public Download(IBackupStorage storage, OnlineBackupEntry entry, string outputPath)
			: base("Herunterladen der Datensicherung", 3)
		{
			_storage = storage;
			_entry = entry;
			_outputPath = outputPath;
		}

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			return _storage.DownloadAsync(_outputPath, _entry, new OnlineBackupHelper.TransferProgress(progress), ct);
		}
	}
}
