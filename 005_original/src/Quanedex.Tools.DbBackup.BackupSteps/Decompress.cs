using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Tar;
using Quanedex.Common;
using Quanedex.Common.Backup;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Entpackt eine Sicherungsdatei (.tar.bz, oder .tar.bze mit dem Datenbankpasswort verschlüsselt) in ein Verzeichnis.
	/// </summary>
	public class Decompress : BackupStep
	{
		private readonly string _sourceFileName;

		public Decompress(string outputDirectory, string sourceFileName)
			: base("Entpacken der Daten", 3)
		{
			OutputDirectory = outputDirectory;
			_sourceFileName = sourceFileName;
		}

		public string OutputDirectory { get; }

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			return Task.Run(() =>
			{
				Directory.CreateDirectory(OutputDirectory);
				using (var input = new FileStream(_sourceFileName, FileMode.Open, FileAccess.Read))
				using (var tar = new TarInputStream(new BZip2InputStream(BackupFileExtensions.IsEncrypted(_sourceFileName)
					? BackupEncryption.Decrypt(input, DConfiguration.SysDbPwd) : input), Encoding.UTF8))
				{
					progress.Init(0, input.Length);
					TarEntry entry;
					while ((entry = tar.GetNextEntry()) != null)
					{
						ct.ThrowIfCancellationRequested();
						if (entry.IsDirectory)
						{
							continue;
						}

						var target = Path.Combine(OutputDirectory, entry.Name.Replace('/', Path.DirectorySeparatorChar));
						Directory.CreateDirectory(Path.GetDirectoryName(target));
						using (var output = new FileStream(target, FileMode.Create, FileAccess.Write))
						{
							tar.CopyEntryContents(output);
						}

						progress.SetProgress(input.Position);
					}
				}
			}, ct);
		}
	}
}
