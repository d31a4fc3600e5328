/*
 * Wraps a VOSZ header record. It copies each DBFE error entry into a Dbfe wrapper during
 * construction, and its other properties read straight through.
 */
using System.Collections.Generic;
using System.Linq;

using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Record
{
	public class Vosz : IRecord
	{
		private VOSZ BaseValue { get; set; }

		public Vosz(VOSZ value)
		{
			// The value must not be null, because DBFE is read right after this line.
			BaseValue = value;
			var fehler = new List<Block.Dbfe>();

			if (BaseValue.DBFE != null && BaseValue.DBFE.Any())
			{
				fehler.AddRange(BaseValue.DBFE.Select(x => new Block.Dbfe(x)).ToList());
			}
			// Fehler is never null; it is empty when there are no error entries.
			Fehler = fehler;
		}

		public string Kennung => BaseValue.KE;

		public int? Version => BaseValue.VERNR;

		public int LaufendeDateiNr => BaseValue.DTNR;

		/// <summary>
		/// The stored local date becomes midnight of that day, with DateTimeKind.Unspecified.
		/// </summary>
		public System.DateTime DatumErstellung => BaseValue.ED.ToDateTimeUnspecified();

		public string BetriebsNrAbsender => BaseValue.ABSN;

		public string BetriebsNrEmpfaenger => BaseValue.EPNR;

		public string KurzbezeichnungAbsender => BaseValue.NAAB;

		public string VerfahrensMerkmal => BaseValue.VFMM;

		public IReadOnlyCollection<Block.Dbfe> Fehler { get; private set; }
	}
}
