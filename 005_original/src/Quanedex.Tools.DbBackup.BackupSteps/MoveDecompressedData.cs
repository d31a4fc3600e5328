using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Quanedex.Common;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Verschiebt die Dateien, die der vorige Schritt (<see cref="Decompress"/>) entpackt hat, in das Datenbankverzeichnis.
	/// </summary>
	public class MoveDecompressedData : BackupStep
	{
		private string _sourceDirectory;

		public MoveDecompressedData()
			: base("Übernahme der Daten", 1)
		{
		}

		public override void PrepareExecute(IBackupStep lastStep)
		{
			var decompress = lastStep as Decompress ?? throw new InvalidOperationException("Vor der Übernahme der Daten müssen sie entpackt werden.");
			_sourceDirectory = decompress.OutputDirectory;
		}

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			var targetDirectory = DConfiguration.SysDbDir;
			var files = Directory.GetFiles(_sourceDirectory, "*", SearchOption.AllDirectories);
			progress.Init(files.Length, 0);
			foreach (var file in files)
			{
				var target = Path.Combine(targetDirectory, file.Substring(_sourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Delete(target);
				File.Move(file, target);
				progress.FileProcessed(null);
			}

			return Task.FromResult(0);
		}
	}
}
