using System.Threading;
using System.Threading.Tasks;
using FirebirdSql.Data.Services;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Prüft die Datenbankdatei und repariert, was sich reparieren lässt (wie gfix -mend -full -ignore).
	/// </summary>
	public class FixDatabase : BackupStep
	{
		private readonly string _databaseName;

		public FixDatabase(string databaseName)
			: base("Prüfung der Datenbank", 2)
		{
			_databaseName = databaseName;
		}

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			var validation = new FbValidation(GetConnectionString(_databaseName))
			{
				Options = FbValidationFlags.MendDatabase | FbValidationFlags.Full | FbValidationFlags.IgnoreChecksum,
			};
			return validation.ExecuteAsync(ct);
		}
	}
}
