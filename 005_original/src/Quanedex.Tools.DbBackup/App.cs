using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Quanedex.Common;

namespace Quanedex.Tools.DbBackup
{
	/// <summary>
	/// Der Start des Programms: liest die Befehlszeile (<see cref="StartupArguments"/>) in <see cref="StartupInfo"/> und
	/// öffnet das Fenster oder führt die verlangte Sicherung oder Wiederherstellung ohne Fenster aus.
	/// </summary>
	public class App : Application
	{
		/// <summary>Auch Datenbanken sichern, die das Hauptprogramm geöffnet hat (Befehlszeile <c>--allow-locked</c>).</summary>
		public static bool AllowBackupOfLockedDatabases { get; private set; }

		[System.STAThread]
		public static int Main()
		{
			return new App().Run();
		}

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			var info = StartupArguments.Parse(e.Args, out var allowLocked);
			AllowBackupOfLockedDatabases = allowLocked;
			if (info.Action == BackupAction.Interactive)
			{
				new MainWindow().Show();
				return;
			}

			var safeBackup = DConfiguration.SysDbAllowLockedDbBackup || AllowBackupOfLockedDatabases;
			if ((info.Action == BackupAction.Restore || !safeBackup) && !DOffice.CanWriteDynDbsMsg())
			{
				DOffice.CloseOffice();
			}

			var backupStuff = new BackupStuff(Dispatcher, null, new ProgressControls());
			Task.Run(() => info.Action == BackupAction.Restore
					? backupStuff.OfflineDatabaseRestoreAsync(info.BackupFileName, null, CancellationToken.None)
					: backupStuff.OfflineDatabaseBackupAsync(info.BackupFileName, DConfiguration.SysDbPwd, null, safeBackup, CancellationToken.None))
				.ContinueWith(t => Dispatcher.Invoke(() =>
				{
					if (t.IsFaulted)
					{
						MessageBox.Show(t.Exception.GetBaseException().Message, DOffice.Product + " Datensicherung", MessageBoxButton.OK, MessageBoxImage.Error);
					}

					Shutdown(t.IsFaulted ? 1 : 0);
				}));
		}
	}
}
