using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FirebirdSql.Data.Services;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Sichert die Datenbank mit dem Firebird-Sicherungsdienst (wie gbak) in eine Datei auf diesem Rechner.
	/// </summary>
	public class ServerBackup : BackupStep
	{
		private readonly string _databaseName;
		private readonly string _backupFileName;
		private readonly bool _databaseRequired;

		/// <param name="databaseName">Die Programmdatenbank (<see cref="Quanedex.Common.DbUtil.DatabaseHelper.DatabaseName"/>) oder eine Datenbankdatei.</param>
		/// <param name="backupFileName">Die Sicherungsdatei (.fbk).</param>
		/// <param name="databaseRequired">Ohne: fehlt die Datenbankdatei, gibt es nichts zu sichern (die Wiederherstellung brachte schon eine Sicherungsdatei).</param>
		public ServerBackup(string databaseName, string backupFileName, bool databaseRequired)
			: base("Sicherung der Datenbank", 3)
		{
			_databaseName = databaseName;
			_backupFileName = backupFileName;
			_databaseRequired = databaseRequired;
		}

		public override async Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			if (!_databaseRequired && !File.Exists(_databaseName))
			{
				return;
			}

			using (var output = new FileStream(_backupFileName, FileMode.Create, FileAccess.Write))
			{
				await new FbStreamingBackup(GetConnectionString(_databaseName)) { OutputStream = output }.ExecuteAsync(ct);
			}
		}
	}
}
