namespace Quanedex.Tools.DbBackup
{
	/// <summary>
	/// Was das Programm beim Start tut.
	/// </summary>
	public enum BackupAction
	{
		/// <summary>Das Fenster öffnen.</summary>
		Interactive,

		/// <summary>Ohne Fenster in die Datei <see cref="StartupInfo.BackupFileName"/> sichern.</summary>
		Backup,

		/// <summary>Ohne Fenster aus der Datei <see cref="StartupInfo.BackupFileName"/> wiederherstellen.</summary>
		Restore
	}
}
