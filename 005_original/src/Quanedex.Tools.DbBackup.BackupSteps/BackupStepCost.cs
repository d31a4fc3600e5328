using System.Collections.Generic;
using System.Linq;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Der Aufwand eines Schritts im Verhältnis zu den anderen Schritten.
	/// </summary>
	public sealed class BackupStepCost
	{
		public BackupStepCost(double value, BackupStepUnitType unitType)
		{
			Value = value;
			UnitType = unitType;
		}

		public double Value { get; }

		public BackupStepUnitType UnitType { get; }

		/// <summary>
		/// Teilt 0 bis 100 Prozent der Fortschrittsanzeige in der Reihenfolge der Schritte nach ihren Anteilen auf.
		/// </summary>
		public static IEnumerable<BackupStepPercentRange> CalculatePercentValues(IEnumerable<BackupStepCost> costs)
		{
			var list = costs.ToList();
			var total = list.Sum(x => x.Value);
			double offset = 0;
			foreach (var cost in list)
			{
				var length = total > 0 ? 100.0 * cost.Value / total : 0;
				yield return new BackupStepPercentRange(offset, length);
				offset += length;
			}
		}
	}
}
