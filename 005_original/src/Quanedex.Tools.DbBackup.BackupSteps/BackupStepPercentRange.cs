namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Der Bereich der Fortschrittsanzeige (in Prozent), den ein Schritt füllt.
	/// </summary>
	public struct BackupStepPercentRange
	{
		public BackupStepPercentRange(double offset, double length)
		{
			Offset = offset;
			Length = length;
		}

		public double Offset { get; }

		public double Length { get; }
	}
}
