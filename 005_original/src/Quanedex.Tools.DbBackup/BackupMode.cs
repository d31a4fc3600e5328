namespace Quanedex.Tools.DbBackup
{
	public enum BackupMode
	{
		/// <summary>Online sichern, wenn die Online-Datensicherung lizenziert und verbunden ist, sonst lokal.</summary>
		OnlineWhenPossible
	}
}
