using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FirebirdSql.Data.Services;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Stellt die Datenbank mit dem Firebird-Sicherungsdienst aus einer Sicherungsdatei (.fbk) wieder her und ersetzt sie dabei.
	/// Gibt es die Sicherungsdatei nicht, brachte die Wiederherstellung die Datenbankdatei selbst mit.
	/// </summary>
	public class ServerRestore : BackupStep
	{
		private readonly string _databaseName;
		private readonly string _backupFileName;

		public ServerRestore(string databaseName, string backupFileName)
			: base("Wiederherstellung der Datenbank", 3)
		{
			_databaseName = databaseName;
			_backupFileName = backupFileName;
		}

		public override async Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			if (!File.Exists(_backupFileName))
			{
				return;
			}

			using (var input = new FileStream(_backupFileName, FileMode.Open, FileAccess.Read))
			{
				var restore = new FbStreamingRestore(GetConnectionString(_databaseName))
				{
					InputStream = input,
					Options = FbRestoreFlags.Create | FbRestoreFlags.Replace,
				};
				await restore.ExecuteAsync(ct);
			}
		}
	}
}
