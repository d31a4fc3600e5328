using System;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	public class BackupProgress : IBackupProgress
	{
		private int _fileCount;
		private int _filesProcessed;
		private long _totalBytes;
		private long _processedBytes;

		/// <summary>Nach den Bytes, ohne deren Gesamtzahl nach den Dateien.</summary>
		public double Percent => _totalBytes > 0 ? 100.0 * _processedBytes / _totalBytes
			: _fileCount > 0 ? 100.0 * _filesProcessed / _fileCount
			: double.NaN;

		public bool Initialized { get; private set; }

		public Uri CurrentFile { get; private set; }

		public event EventHandler PercentChanged;

		public void Init(int fileCount, long totalBytes)
		{
			_fileCount = fileCount;
			_totalBytes = totalBytes;
			_filesProcessed = 0;
			_processedBytes = 0;
			Initialized = true;
			OnPercentChanged();
		}

		public void ProcessingFile(Uri file)
		{
			CurrentFile = file;
		}

		public void FileProcessed(Uri file)
		{
			_filesProcessed++;
			CurrentFile = null;
			OnPercentChanged();
		}

		public void SetProgress(long processedBytes)
		{
			_processedBytes = processedBytes;
			OnPercentChanged();
		}

		private void OnPercentChanged()
		{
			PercentChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
