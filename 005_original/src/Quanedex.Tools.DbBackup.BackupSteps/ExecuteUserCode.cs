using System;
using System.Threading;
using System.Threading.Tasks;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Ein Schritt, den der Aufrufer selbst mitbringt (z. B. die Liste der Sicherungen auffrischen); ohne eigenen Anteil an
	/// der Fortschrittsanzeige, sofern der Aufrufer keinen angibt.
	/// </summary>
	public class ExecuteUserCode : BackupStep
	{
		private readonly bool _runInBackground;
		private readonly Func<IBackupStep, IBackupProgress, CancellationToken, Task> _code;

		/// <param name="runInBackground">Den Code im Thread-Pool ausführen statt im Thread des Ablaufs.</param>
		public ExecuteUserCode(string description, bool runInBackground, Func<IBackupStep, IBackupProgress, CancellationToken, Task> code)
			: base(description, 0)
		{
			_runInBackground = runInBackground;
			_code = code;
		}

		public override Task ExecuteAsync(IBackupProgress progress, CancellationToken ct)
		{
			return _runInBackground ? Task.Run(() => _code(this, progress, ct), ct) : _code(this, progress, ct);
		}
	}
}
