using System;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Der Fortschritt eines Sicherungsschritts nach Dateien und Bytes.
	/// </summary>
	public interface IBackupProgress
	{
		/// <summary>Der Fortschritt in Prozent; NaN, solange er sich nicht bestimmen lässt.</summary>
		double Percent { get; }

		bool Initialized { get; }

		event EventHandler PercentChanged;

		void Init(int fileCount, long totalBytes);

		void ProcessingFile(Uri file);

		void FileProcessed(Uri file);

		void SetProgress(long processedBytes);
	}
}
