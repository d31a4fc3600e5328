using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
	/// Packt die Dateien in ein mit bzip2 gepacktes tar-Archiv (.tar.bz); eine Zieldatei .tar.bze wird dabei mit dem
	/// Passwort verschlüsselt.
	/// </summary>
	public class Compress : BackupStep
	{
		private readonly string _baseDirectory;
		private readonly string _targetFileName;
		private readonly List<string> _files;

		/// <param name="baseDirectory">Die Namen im Archiv sind relativ zu diesem Verzeichnis.</param>
		public Compress(string baseDirectory, string targetFileName, IEnumerable<string> files)
			: base("Packen der Daten", 3)
		{
			_baseDirectory = DFile.AddDirSeparator(baseDirectory);
			_targetFileName = targetFileName;
			_files = files.ToList();
		}

		/// <summary>Das Passwort der Verschlüsselung; ohne Angabe das Datenbankpasswort.</summary>
		public string Password { get; set; }

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			return Task.Run(() =>
			{
				progress.Init(_files.Count, _files.Sum(x => new FileInfo(x).Length));
				long processed = 0;
				var buffer = new byte[81920];
				using (var output = new FileStream(_targetFileName, FileMode.Create, FileAccess.Write))
				using (var tar = new TarOutputStream(new BZip2OutputStream(BackupFileExtensions.IsEncrypted(_targetFileName)
					? BackupEncryption.Encrypt(output, Password ?? DConfiguration.SysDbPwd) : output), Encoding.UTF8))
				{
					foreach (var file in _files)
					{
						ct.ThrowIfCancellationRequested();
						var name = file.StartsWith(_baseDirectory, StringComparison.Ordinal) ? file.Substring(_baseDirectory.Length) : Path.GetFileName(file);
						var uri = new Uri(name, UriKind.Relative);
						progress.ProcessingFile(uri);
						var entry = TarEntry.CreateTarEntry(name.Replace(Path.DirectorySeparatorChar, '/'));
						entry.Size = new FileInfo(file).Length;
						entry.ModTime = File.GetLastWriteTimeUtc(file);
						tar.PutNextEntry(entry);
						using (var input = new FileStream(file, FileMode.Open, FileAccess.Read))
						{
							int read;
							while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
							{
								tar.Write(buffer, 0, read);
								progress.SetProgress(processed += read);
							}
						}

						tar.CloseEntry();
						progress.FileProcessed(uri);
					}
				}
			}, ct);
		}
	}
}
