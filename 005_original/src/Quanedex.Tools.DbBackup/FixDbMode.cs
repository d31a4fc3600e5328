namespace Quanedex.Tools.DbBackup
{
	public enum FixDbMode
	{
		/// <summary>Die Datenbank wird bei einer sicheren Sicherung einer Firebird-Datei geprüft und repariert.</summary>
		Default
	}
}
