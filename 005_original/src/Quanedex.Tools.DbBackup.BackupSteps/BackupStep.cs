using System.Threading;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Grundlage der Sicherungsschritte: Beschreibung, Anteil an der Fortschrittsanzeige, keine Vorbereitung.
	/// </summary>
	public abstract class BackupStep : IBackupStep
	{
		protected BackupStep(string description, double cost)
		{
			Description = description;
			Cost = new BackupStepCost(cost, BackupStepUnitType.Star);
		}

		public string Description { get; }

		public BackupStepCost Cost { get; set; }

		public virtual void PrepareExecute(IBackupStep lastStep)
		{
		}

		public abstract Task ExecuteAsync(IBackupProgress progress, CancellationToken ct);

		/// <summary>
		/// Die Verbindung der Firebird-Dienste zur Datenbank: die eingestellte Programmdatenbank (Datei oder Server) oder eine
		/// Datenbankdatei. Die Dienste verlangen ein Passwort, auch embedded, wo es nicht geprüft wird.
		/// </summary>
		protected static string GetConnectionString(string databaseName)
		{
			var builder = new FbConnectionStringBuilder(databaseName == DatabaseHelper.DatabaseName
				? DatabaseHelper.ConnectionString : FbUtil.GetEmbeddedConnectionString(databaseName));
			if (string.IsNullOrEmpty(builder.Password))
			{
				builder.Password = DConfiguration.SysDbUserPassword;
			}

			return builder.ToString();
		}
	}
}
