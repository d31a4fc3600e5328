using System.Collections.Generic;
using Mono.Options;

namespace Quanedex.Tools.DbBackup
{
	/// <summary>
	/// Die Befehlszeile: <c>--backup=DATEI</c> sichert ohne Fenster in die Datei, <c>--restore=DATEI</c> stellt sie ohne
	/// Fenster wieder her, <c>--allow-locked</c> sichert auch Datenbanken, die das Hauptprogramm geöffnet hat. Ohne Aktion
	/// öffnet sich das Fenster.
	/// </summary>
	internal static class StartupArguments
	{
		public static StartupInfo Parse(IEnumerable<string> args, out bool allowBackupOfLockedDatabases)
		{
			var info = new StartupInfo();
			var allowLocked = false;
			new OptionSet
			{
				{ "backup=", "Datenbank in die Datei sichern", v => { info.Action = BackupAction.Backup; info.BackupFileName = v; } },
				{ "restore=", "Datenbank aus der Datei wiederherstellen", v => { info.Action = BackupAction.Restore; info.BackupFileName = v; } },
				{ "allow-locked", "auch geöffnete Datenbanken sichern", v => allowLocked = v != null },
			}.Parse(args);
			allowBackupOfLockedDatabases = allowLocked;
			return info;
		}
	}
}
