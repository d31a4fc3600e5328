/*
 * Startup options for the backup tool; defaults are interactive action, online-when-possible mode
 * and the default database-fix mode, with no file name.
 */
namespace Quanedex.Tools.DbBackup
{
	public class StartupInfo
	{
		public StartupInfo()
		{
			Action = BackupAction.Interactive;
			Mode = BackupMode.OnlineWhenPossible;
			FixDbMode = FixDbMode.Default;
		}

		public BackupAction Action { get; set; }
		public BackupMode Mode { get; set; }
		public string BackupFileName { get; set; }
		public FixDbMode FixDbMode { get; set; }
	}
}
