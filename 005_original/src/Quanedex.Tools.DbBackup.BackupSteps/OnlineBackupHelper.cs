using Quanedex.Common.Backup;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	public static class OnlineBackupHelper
	{
		/// <summary>
		/// Meldet den Fortschritt einer Übertragung als Fortschritt des Sicherungsschritts.
		/// </summary>
		public sealed class TransferProgress : IBackupTransferProgress
		{
			private readonly IBackupProgress _progress;

			public TransferProgress(IBackupProgress progress)
			{
				_progress = progress;
			}

			public bool Initialized => _progress.Initialized;

			public void Init(long totalBytes)
			{
				_progress.Init(1, totalBytes);
			}

			public void SetProgress(long transferredBytes)
			{
				_progress.SetProgress(transferredBytes);
			}
		}
	}
}
