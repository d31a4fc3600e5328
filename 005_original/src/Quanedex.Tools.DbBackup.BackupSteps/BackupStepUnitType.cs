namespace Quanedex.Tools.DbBackup.BackupSteps
{
	public enum BackupStepUnitType
	{
		/// <summary>Ein Anteil am Ganzen, wie die Sternbreite einer Rasterspalte.</summary>
		Star
	}
}
