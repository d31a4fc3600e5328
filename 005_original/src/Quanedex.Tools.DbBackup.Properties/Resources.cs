namespace Quanedex.Tools.DbBackup.Properties
{
	/// <summary>
	/// Die Texte des Programms.
	/// </summary>
	internal static class Resources
	{
		internal static string MsgTitleInfo => "Information";

		internal static string MsgTitleWarning => "Warnung";
	}
}
