using System.Threading;
using System.Threading.Tasks;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Ein Schritt einer Sicherung oder Wiederherstellung; <see cref="BackupStuff"/> führt die Schritte nacheinander aus.
	/// </summary>
	public interface IBackupStep
	{
		/// <summary>Der Text, den die Fortschrittsanzeige während des Schritts zeigt.</summary>
		string Description { get; }

		/// <summary>Der Anteil des Schritts an der Fortschrittsanzeige.</summary>
		BackupStepCost Cost { get; }

		/// <summary>
		/// Übernimmt vor der Ausführung, was der vorige Schritt hinterlassen hat (z. B. das Verzeichnis der entpackten Daten).
		/// </summary>
		void PrepareExecute(IBackupStep lastStep);

		Task ExecuteAsync(IBackupProgress progress, CancellationToken ct);
	}
}
