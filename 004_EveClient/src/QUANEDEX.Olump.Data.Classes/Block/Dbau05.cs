/*
 * Wraps a possibly null DBAU05 record and exposes its fields under readable names. Numeric fields
 * become nullable ints, NodaTime dates become DateTime values with unspecified kind, and flags
 * become "J" or "N". Every accessor checks IsBlock first, so a missing record yields null or "N"
 * instead of throwing.
 */
using System;

using NodaTime;

using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.Block
{
	public class Dbau05 : IBlock
	{
		private DBAU05 BaseValue { get; set; }

		/// <summary>
		/// A null value is accepted here and only shows up as IsBlock being false.
		/// </summary>
		public Dbau05(DBAU05 value)
		{
			BaseValue = value;
		}
		public bool IsBlock => BaseValue != null;

		public string Kennung => IsBlock ? BaseValue.KE : null;

		/// <summary>
		/// The cast to int? gives both branches of the conditional a common type with null; the
		/// same pattern repeats below.
		/// </summary>
		public int? KennzeichenVerarbeitung => IsBlock ? (int?)BaseValue.KENNZV : null;

		public DateTime? ErstattungsZeitraumVon => IsBlock ? (DateTime?)BaseValue.EZEITVOM.ToDateTimeUnspecified() : null;

		public DateTime? ErstattungsZeitraumBis => IsBlock ? (DateTime?)BaseValue.EZEITBIS.ToDateTimeUnspecified() : null;

		public int? ArtDerAbrechnung => IsBlock ? (int?)BaseValue.ARTAB : null;

		public int? Entgelt => IsBlock ? (int?)BaseValue.EG : null;

		public int? ArtDesEntgelt => IsBlock ? (int?)BaseValue.ARTEG : null;

		/// <summary>
		/// "N" covers both a missing block and a false flag, so callers cannot tell them apart.
		/// </summary>
		public string Abtretung => !IsBlock ? "N" : !BaseValue.ABTG ? "N" : "J";

		public int? AusfallZeit => IsBlock ? (int?)BaseValue.AUSFALLZ : null;

		public int? ArtDerAusfallZeit => IsBlock ? (int?)BaseValue.ARTAUSFALLZ : null;

		public int? ArbeitszeitWoechentlich => IsBlock ? (int?)BaseValue.AZWOECH : null;

		public int? ArbeitszeitTaeglich => IsBlock ? (int?)BaseValue.AZTGL : null;

		public int? BruttoEntgeltFortgezahlt => IsBlock ? (int?)BaseValue.FBRUTAU : null;

		public int? ArbeitgeberAnteilFortgezahlt => IsBlock ? (int?)BaseValue.FAGANT : null;

		public int? ErstattungsSatz => IsBlock ? (int?)BaseValue.ESATZ : null;

		public int? ErstattungsBeitrag => IsBlock ? (int?)BaseValue.EBU : null;

		public int? UrsacheArbeitsunfaehigkeit => IsBlock ? (int?)BaseValue.URAU : null;

		/// <summary>
		/// Same mapping as Abtretung: only a present block with a true flag gives "J".
		/// </summary>
		public string KennzeichenErsterAuTagGearbeitet => !IsBlock ? "N" : !BaseValue.AUTG ? "N" : "J";

		public DateTime? LetzterArbeitstag => IsBlock ? (DateTime?)BaseValue.LAT.ToDateTimeUnspecified() : null;

		public int? ErstattungsfaehigeAgZuwendungen => IsBlock ? (int?)BaseValue.EZB : null;

		public int? SvPflichtigesArbeitsentgelt => IsBlock ? (int?)BaseValue.SVAE : null;
	}
}
