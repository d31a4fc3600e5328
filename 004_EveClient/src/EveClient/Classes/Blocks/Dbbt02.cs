/*
 * Maps a DBBT02 reimbursement record to nullable properties, converting NodaTime dates to DateTime
 * with unspecified kind. When the wrapped object is null, IsBlock is false and every property
 * returns null.
 */
using System;
using Quanedex.SocialInsurance.Germany.Messages;
using NodaTime;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbbt02 : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.AAG.DBBT02 BaseValue { get; set; }

        public Dbbt02(SocialInsurance.Germany.Messages.Pocos.AAG.DBBT02 value)
        {
            BaseValue = value;
        }

        public bool   IsBlock                       => BaseValue != null;

        public string Kennung                       => IsBlock ? BaseValue.KE : null;

        /// <summary>
        /// Passed through as raw text with no interpretation. It is null both when the block is
        /// absent and when the source field itself is null.
        /// </summary>
        public string KennzeichenStorno             => IsBlock ? BaseValue.KENNST : null;

        public DateTime? ErstattungsZeitraumVon     => IsBlock ? BaseValue.EZEITVOM.ToDateTimeUnspecified() : (DateTime?)null;

        public DateTime? ErstattungsZeitraumBis     => IsBlock ? BaseValue.EZEITBIS.ToDateTimeUnspecified() : (DateTime?)null;

        public int? ArtDerAbrechnung                => IsBlock ? BaseValue.ARTAB : (int?) null;

        public int? BruttoEntgeltFortgezahlt        => IsBlock ? BaseValue.FBRUTAU : (int?) null;

        public int? ArbeitgeberAnteilFortgezahlt    => IsBlock ? BaseValue.FAGANT : (int?) null;

        public int? ErstattungsSatz                 => IsBlock ? BaseValue.ESATZ : (int?) null;

        public int? ErstattungsBetrag               => IsBlock ? BaseValue.EBU : (int?) null;

        public int? ArtDesBeschaeftigungsVerbots    => IsBlock ? BaseValue.ARTBV : (int?)null;

        /// <summary>
        /// Returns null in two cases: the block is absent, or it is present but MUTEN is null. In
        /// the second case the null-conditional ?. skips the conversion.
        /// </summary>
        public DateTime? MutmasslicherEntbindungstag  => IsBlock ? BaseValue.MUTEN?.ToDateTimeUnspecified() : (DateTime?)null;
    }
}
