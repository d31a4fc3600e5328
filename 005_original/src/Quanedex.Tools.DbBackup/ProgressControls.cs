using System.Threading.Tasks;
using Quanedex.Tools.DbBackup.BackupSteps;

namespace Quanedex.Tools.DbBackup
{
	/// <summary>
	/// Die Fortschrittsanzeige eines Ablaufs von <see cref="BackupStuff"/>. Diese Grundform zeigt nichts (ein Ablauf ohne
	/// Fenster, vom Start verlangt); <see cref="OokiiProgressControls"/> zeigt den Fortschritt im Fortschrittsdialog.
	/// </summary>
	public class ProgressControls
	{
		/// <summary>Der Bereich der Anzeige, den der laufende Schritt füllt.</summary>
		public BackupStepPercentRange? CurrentStep { get; set; }

		/// <param name="marquee">Laufbalken ohne Stand, bis der erste Schritt einen Fortschritt meldet.</param>
		public virtual void Init(int maximum, bool marquee)
		{
		}

		public virtual Task SetMarquee(bool marquee)
		{
			return Task.FromResult(0);
		}

		public virtual Task SetContent(string content)
		{
			return Task.FromResult(0);
		}

		public virtual Task SetProgress(int value)
		{
			return Task.FromResult(0);
		}
	}
}
