/*
 * Gives a read-only view over a DBBT05 object that may be null. Each property returns null when no
 * object was passed. Otherwise it returns the field cast to int?, or the date converted to an
 * unspecified-kind DateTime.
 */
using System;

using NodaTime;

using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.Block
{
	public class Dbbt05 : IBlock
	{
		private DBBT05 BaseValue { get; set; }

		public Dbbt05(DBBT05 value)
		{
			BaseValue = value;
		}
		public bool IsBlock => BaseValue != null;

		public string Kennung => IsBlock ? BaseValue.KE : null;

		/// <summary>
		/// Unlike the numeric fields, this flag is returned as text, formatted with "D1". For
		/// example, an integer value of 1 becomes "1".
		/// </summary>
		public string KennzeichenStorno => IsBlock ? BaseValue.KENNZV.ToString("D1") : null;

		public DateTime? ErstattungsZeitraumVon => IsBlock ? (DateTime?)BaseValue.EZEITVOM.ToDateTimeUnspecified() : null;

		public DateTime? ErstattungsZeitraumBis => IsBlock ? (DateTime?)BaseValue.EZEITBIS.ToDateTimeUnspecified() : null;

		public int? ArtDerAbrechnung => IsBlock ? (int?)BaseValue.ARTAB : null;

		public int? BruttoEntgeltFortgezahlt => IsBlock ? (int?)BaseValue.FBRUTAU : null;

		public int? ArbeitgeberAnteilFortgezahlt => IsBlock ? (int?)BaseValue.FAGANT : null;

		public int? ErstattungsSatz => IsBlock ? (int?)BaseValue.ESATZ : null;

		public int? ErstattungsBetrag => IsBlock ? (int?)BaseValue.EBU : null;

		public int? ArtDesBeschaeftigungsVerbots => IsBlock ? (int?)BaseValue.ARTBV : null;

		/// <summary>
		/// The null-conditional means this property is also null when the block exists but MUTEN
		/// has no value, not only when the block is missing.
		/// </summary>
		public DateTime? MutmasslicherEntbindungstag => IsBlock ? (DateTime?)BaseValue.MUTEN?.ToDateTimeUnspecified() : null;

		public int? ErstattungsfaehigeAgZuwendungen => IsBlock ? (int?)BaseValue.EZB : null;

		public int? SvPflichtigesArbeitsentgelt => IsBlock ? (int?)BaseValue.SVAE : null;
	}
}
