using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Leert das Verzeichnis, in das danach entpackt wird.
	/// </summary>
	public class DeleteOutputDirectory : BackupStep
	{
		private readonly string _directory;

		public DeleteOutputDirectory(string directory)
			: base("Vorbereitung der Wiederherstellung", 1)
		{
			_directory = directory;
		}

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			if (Directory.Exists(_directory))
			{
				Directory.Delete(_directory, true);
			}

			return Task.FromResult(0);
		}
	}
}
