/*
 * Builds ordered lists of backup steps for online (upload/download) and offline (local archive)
 * backup and restore of the database, then runs them one after another while driving a shared
 * progress display. Each public method assembles its steps and lets the caller append more through
 * a callback. It then hands the list to ExecuteBackupStepsAsync, which divides the 0–100 progress
 * bar among the steps by cost and reports each step inside its own slice. CanClose is false while
 * steps run. Failures end up in ErrorMessage and are then either shown through the error callback
 * on the dispatcher or rethrown when no callback was given.
 */
using System;
using System.Linq;
using System.IO;
using System.Configuration;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using Quanedex.Tools.DbBackup.BackupSteps;
using System.Windows.Threading;
using Quanedex.Common;
using Quanedex.Common.Backup;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;

namespace Quanedex.Tools.DbBackup
{
	internal class BackupStuff
	{
		/// <summary>
		/// Optional; when null, a failing run rethrows to the caller instead of reporting through
		/// this callback.
		/// </summary>
		private Action<BackupStuff> _showError;
		private bool _fullErrorMessage;

		public Dispatcher Dispatcher { get; private set; }
		/// <summary>
		/// Set to false while ExecuteBackupStepsAsync runs steps, and back to true in its finally
		/// block, even when a step fails.
		/// </summary>
		public bool CanClose { get; set; }
		public IBackupStorage Connection { get; private set; }
		public ProgressControls ProgressControls { get; private set; }
		public string ErrorMessage { get; private set; }

		public BackupStuff(Dispatcher dispatcher, IBackupStorage connection, ProgressControls progressControls, Action<BackupStuff> showError = null)
		{
			var fullError = ConfigurationManager.AppSettings["backup-error-full"];
			// When the "backup-error-full" app setting equals 1, the full exception text is
			// appended to ErrorMessage. A missing setting, or any other number, keeps only the
			// exception messages.
			_fullErrorMessage = !string.IsNullOrEmpty(fullError) && Convert.ToInt32(fullError) == 1;
			CanClose = true;
			_showError = showError;
			ProgressControls = progressControls;
			Connection = connection;
			Dispatcher = dispatcher;
		}

		private async Task ExecuteBackupStepsAsync(IEnumerable<BackupSteps.IBackupStep> steps, CancellationToken ct)
		{
			// Materialized once, so the instances used as dictionary keys are the same instances
			// that are executed.
			var allSteps = steps.ToList();
			CanClose = false;
			// The bar spans 0–100, so each step's range is expressed directly in overall percent.
			await Dispatcher.InvokeAsync(() => ProgressControls.Init(100, true));
			// Pairs each step, in order, with the percent range computed from its cost.
			// ToDictionary throws if the same step instance appears twice in the list.
			var percentSteps = BackupStepCost.CalculatePercentValues(allSteps.Select(x => x.Cost)).ToList().Zip(allSteps, (v, k) => new KeyValuePair<BackupSteps.IBackupStep, BackupStepPercentRange>(k, v)).ToDictionary(x => x.Key, x => x.Value);
			int stepIndex = 0;
			BackupSteps.IBackupStep lastStep = null;
			bool showErrorMessage = false;
			try
			{
				foreach (var step in allSteps)
				{
					// Cancellation is checked here only between steps; inside a step it depends on
					// how the step uses ct.
					ct.ThrowIfCancellationRequested();

					BackupProgress progress = new BackupProgress();
					progress.PercentChanged += BackupProgress_PercentChanged;

					// Each step receives the previously completed step (null for the first), so it
					// can prepare using that step's state.
					step.PrepareExecute(lastStep);
					await ProgressControls.SetMarquee(false);
					await ProgressControls.SetContent(step.Description);
					await Task.Yield();
					// Must be set before ExecuteAsync, because the PercentChanged handler reads it
					// to place the step's progress in the overall bar.
					ProgressControls.CurrentStep = percentSteps[step];
					// After this await the loop may continue on a thread-pool thread. Later UI
					// work therefore goes through the awaited ProgressControls methods or
					// Dispatcher.InvokeAsync.
					await step.ExecuteAsync(progress, ct).ConfigureAwait(false);
					lastStep = step;
					stepIndex++;
				}
			}
			catch (Exception exp)
			{
				StringBuilder sb = new StringBuilder();
				// For an AggregateException, each inner message gets its own line and the outer
				// message is left out.
				AggregateException aggregation = exp as AggregateException;
				if (aggregation != null)
				{
					foreach (Exception innerException in aggregation.InnerExceptions)
					{
						sb.AppendLine(innerException.Message);
					}
				}
				else
				{
					sb.Append(exp.Message);
				}

				if (_fullErrorMessage)
				{
					// The full text follows the messages directly, with no separator between them.
					sb.Append(exp.ToString());
				}

				showErrorMessage = true;
				ErrorMessage = sb.ToString();
				// With no callback, the original exception is rethrown after finally resets
				// CanClose. With a callback, the exception is swallowed here and reported below.
				if (_showError == null)
				{
					throw;
				}
			}
			finally
			{
				CanClose = true;
			}

			// The non-short-circuit & gives the same result as && for two bools.
			if ((_showError != null) & showErrorMessage)
			{
				await Dispatcher.InvokeAsync(() =>
				{
					if (_showError != null)
					{
						_showError.Invoke(this);
					}
				});
			}
		}

		/// <summary>
		/// Maps a step's own 0–100 percent into that step's slice of the overall bar, and a NaN
		/// percent switches the bar to marquee. For example, with offset 40 and length 30, a step
		/// at 50% gives 40 + 30 * 50 / 100 = 55. The result is truncated to int.
		/// </summary>
		private async void BackupProgress_PercentChanged(object sender, EventArgs e)
		{
			var percentRange = ProgressControls.CurrentStep.Value;
			double offset = percentRange.Offset;
			var percent = ((IBackupProgress)sender).Percent;
			if (double.IsNaN(percent))
			{
				await ProgressControls.SetMarquee(true);
			}
			else
			{
				var value = offset + percentRange.Length * percent / 100.0;
				await ProgressControls.SetMarquee(false);
				await ProgressControls.SetProgress((int)value);
			}
			await Task.Yield();
		}

		/// <summary>
		/// Changes the process-wide current directory to the Firebird client DLL directory. Every
		/// public method here calls it before building its steps.
		/// </summary>
		private static void SetFirebirdDirectory()
		{
			Directory.SetCurrentDirectory(FbUtil.FbClientDllDirectory);
		}

		public Task OnlineDatabaseBackupAsync(string comment, bool safeBackup, Action<List<BackupSteps.IBackupStep>> addSteps, CancellationToken ct)
		{
			SetFirebirdDirectory();

			var backupSteps = new List<BackupSteps.IBackupStep>();

			// The archive is named by local date and time down to the second.
			string onlineBackupPath = Path.Combine(Path.GetTempPath(), "QUANEDEX Office", "Backup",
				string.Format("Online-Sicherung {0:yyyyMMdd HHmmss}.tar.bze", DateTime.Now));
			onlineBackupPath = BackupUtils.NormalizeFileName(onlineBackupPath, true);

			Directory.CreateDirectory(Path.GetDirectoryName(onlineBackupPath));

			DFileCollection fileCollection = new DFileCollection();
			fileCollection.AddDynDbs(DConfiguration.SysDbDir, true);

			List<string> fileList = new List<string>();
			string compressLocation;

			// With data directory version 3 or later plus either a safe backup or a Firebird
			// server, the live office.fdb is not archived directly. A ServerBackup step writes
			// office.fbk into the temp folder, and the archive is built from that folder.
			// Otherwise, the files are compressed in place from the database directory.
			if (fileCollection.DataDirVersion >= 3)
			{
				if (safeBackup || DConfiguration.SysDbType == DDatabaseType.Firebird)
				{
					// FixDatabase runs first only for a safe backup of an embedded database that
					// DOffice reports as writable.
					if (safeBackup && DConfiguration.SysDbType == DDatabaseType.Embedded)
					{
						if (DOffice.CanWriteDynDbs())
						{
							backupSteps.Add(new FixDatabase(DatabaseHelper.DatabaseName));
						}
					}

					compressLocation = Path.Combine(Path.GetTempPath(), "QUANEDEX Office", "Backup");
					string sysBackupBackup = Path.Combine(compressLocation, "office.fbk");
					string tempBackupDir = Path.GetDirectoryName(sysBackupBackup);

					Directory.CreateDirectory(tempBackupDir);
					backupSteps.Add(new ServerBackup(DatabaseHelper.DatabaseName, sysBackupBackup, true));

					// These copies are made immediately while the list is being built, before any
					// step runs. office.fbk is added to the list afterwards, although it only
					// exists once the ServerBackup step has run.
					foreach (var file in fileCollection.GetFiles().Where(x => !string.Equals(Path.GetFileName(x), "office.fdb", StringComparison.OrdinalIgnoreCase)).ToList())
					{
						string name = Path.GetFileName(file);
						string dest = Path.Combine(tempBackupDir, name);

						File.Copy(file, dest, true);
						fileList.Add(dest);
					}

					fileList.Add(sysBackupBackup);
				}
				else
				{
					fileList = fileCollection.GetFiles().ToList();
					compressLocation = DConfiguration.SysDbDir;
				}
			}
			else
			{
				fileList = fileCollection.GetFiles().ToList();
				compressLocation = DConfiguration.SysDbDir;
			}

			backupSteps.Add(new Compress(compressLocation, onlineBackupPath, fileList));
			// The upload always comes after compression, because it sends the archive file that
			// Compress writes.
			backupSteps.Add(new Upload(Connection, onlineBackupPath, comment));

			if (addSteps != null)
			{
				addSteps(backupSteps);
			}

			return ExecuteBackupStepsAsync(backupSteps, ct);
		}

		public Task OnlineDatabaseRestoreAsync(OnlineBackupEntry onlineBackupEntry, Action<List<BackupSteps.IBackupStep>> addSteps, CancellationToken ct)
		{
			SetFirebirdDirectory();

			string onlineRestorePath = Path.Combine(Path.GetTempPath(), "QUANEDEX Office", "Backup");
			if (!Directory.Exists(onlineRestorePath))
			{
				Directory.CreateDirectory(onlineRestorePath);
			}

			string targetUnzipPath = Path.Combine(onlineRestorePath, "Data");
			string backupFilePath = Path.Combine(onlineRestorePath, Path.GetFileName(onlineBackupEntry.FileName));

			List<BackupSteps.IBackupStep> backupSteps = new List<BackupSteps.IBackupStep>();

			// Order matters: download the archive, clear the unzip folder, decompress into it,
			// then move the data into place.
			backupSteps.Add(new Download(Connection, onlineBackupEntry, backupFilePath));
			backupSteps.Add(new DeleteOutputDirectory(targetUnzipPath));
			backupSteps.Add(new Decompress(targetUnzipPath, backupFilePath));
			backupSteps.Add(new MoveDecompressedData());

			var targetFbkPath = Path.Combine(DConfiguration.SysDbDir, "office.fbk");
			if (File.Exists(targetFbkPath))
			{
				// The old office.fbk is removed at build time, so ServerRestore cannot pick up a
				// leftover file from an earlier run.
				File.Delete(targetFbkPath);
			}

			if (DConfiguration.SysDbType == DDatabaseType.Firebird)
			{
				var targetFdbPath = Path.Combine(DConfiguration.SysDbDir, "office.fdb");
				// For a Firebird server, the moved office.fdb is first converted into office.fbk,
				// which ServerRestore then loads.
				backupSteps.Add(new ServerBackup(targetFdbPath, targetFbkPath, false));
			}

			backupSteps.Add(new ServerRestore(DatabaseHelper.DatabaseName, targetFbkPath));

			if (addSteps != null)
			{
				addSteps(backupSteps);
			}

			return ExecuteBackupStepsAsync(backupSteps, ct);
		}

		public Task OfflineDatabaseBackupAsync(string targetFileName, string dbPwd, Action<List<BackupSteps.IBackupStep>> addCustomBackupSteps, bool safeBackup, CancellationToken ct)
		{
			SetFirebirdDirectory();

			Directory.CreateDirectory(Path.GetDirectoryName(targetFileName));

			var backupSteps = new List<BackupSteps.IBackupStep>();

			DFileCollection fileCollection = new DFileCollection();
			fileCollection.AddDynDbs(DConfiguration.SysDbDir, true);
			List<string> fileList = new List<string>();

			string compressLocation;
			// Unlike the online backup, a Firebird server always takes the server-backup route
			// here, whatever the data directory version.
			if (DConfiguration.SysDbType == DDatabaseType.Firebird || (fileCollection.DataDirVersion >= 3 && safeBackup))
			{
				if (safeBackup && DConfiguration.SysDbType == DDatabaseType.Embedded)
				{
					if (DOffice.CanWriteDynDbs())
					{
						backupSteps.Add(new FixDatabase(DatabaseHelper.DatabaseName));
					}
				}

				compressLocation = Path.Combine(Path.GetTempPath(), "QUANEDEX Office", "Backup");
				string sysBackupBackup = Path.Combine(compressLocation, "office.fbk");
				string tempBackupDir = Path.GetDirectoryName(sysBackupBackup);

				Directory.CreateDirectory(tempBackupDir);
				backupSteps.Add(new ServerBackup(DatabaseHelper.DatabaseName, sysBackupBackup, true));

				foreach (var file in fileCollection.GetFiles().Where(x => !string.Equals(Path.GetFileName(x), "office.fdb", StringComparison.OrdinalIgnoreCase)).ToList())
				{
					string name = Path.GetFileName(file);
					string dest = Path.Combine(tempBackupDir, name);

					File.Copy(file, dest, true);
					fileList.Add(dest);
				}

				fileList.Add(sysBackupBackup);
			}
			else
			{
				fileList = fileCollection.GetFiles().ToList();
				compressLocation = DConfiguration.SysDbDir;
			}

			// Whether a password is present is passed to NormalizeFileName, and the same password
			// is set on the Compress step.
			targetFileName = BackupUtils.NormalizeFileName(targetFileName, !string.IsNullOrEmpty(dbPwd));

			backupSteps.Add(new Compress(compressLocation, targetFileName, fileList)
			{
				Password = dbPwd
			});

			if (addCustomBackupSteps != null)
			{
				addCustomBackupSteps(backupSteps);
			}

			return ExecuteBackupStepsAsync(backupSteps, ct);
		}

		public async Task OfflineDatabaseRestoreAsync(string sourceFileName, Action<List<BackupSteps.IBackupStep>> addSteps, CancellationToken ct)
		{
			// Makes the method return to its caller before the synchronous file work below runs.
			await Task.Yield();
			SetFirebirdDirectory();

			var backupSteps = new List<BackupSteps.IBackupStep>();

			string unzipPath = Path.Combine(Path.GetTempPath(), "QUANEDEX Office", "Backup", "Data");
			backupSteps.Add(new DeleteOutputDirectory(unzipPath));

			backupSteps.Add(new Decompress(unzipPath, sourceFileName));
			backupSteps.Add(new MoveDecompressedData());

			var targetFbkPath = Path.Combine(DConfiguration.SysDbDir, "office.fbk");
			if (File.Exists(targetFbkPath))
			{
				File.Delete(targetFbkPath);
			}

			if (DConfiguration.SysDbType == DDatabaseType.Firebird)
			{
				var targetFdbPath = Path.Combine(DConfiguration.SysDbDir, "office.fdb");
				backupSteps.Add(new ServerBackup(targetFdbPath, targetFbkPath, false));
			}

			backupSteps.Add(new ServerRestore(DatabaseHelper.DatabaseName, targetFbkPath));

			if (addSteps != null)
			{
				addSteps(backupSteps);
			}

			await ExecuteBackupStepsAsync(backupSteps, ct).ConfigureAwait(false);
		}
	}
}
