using System.Threading;
using System.Threading.Tasks;
using Quanedex.Common.Backup;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Lädt die Sicherungsdatei mit einem Kommentar in den Datensicherungsspeicher hoch.
	/// </summary>
	public class Upload : BackupStep
	{
		private readonly IBackupStorage _storage;
		private readonly string _fileName;
		private readonly string _comment;

		public Upload(IBackupStorage storage, string fileName, string comment)
			: base("Hochladen der Datensicherung", 3)
		{
			_storage = storage;
			_fileName = fileName;
			_comment = comment;
		}

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			return _storage.UploadAsync(_fileName, _comment, new OnlineBackupHelper.TransferProgress(progress), null, ct);
		}
	}
}
