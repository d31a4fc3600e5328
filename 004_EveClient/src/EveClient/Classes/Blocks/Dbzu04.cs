/*
 * Maps a DBZU04 record to nullable properties for callers: reimbursement period, protection
 * period, gross and net pay figures, allowance and expected delivery date. Dates go from NodaTime
 * to DateTime with unspecified kind. Amounts are lifted to int?, so a null wrapped object yields
 * null everywhere.
 */
using System;
using Quanedex.SocialInsurance.Germany.Messages;
using NodaTime;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbzu04 : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.AAG.DBZU04 BaseValue { get; set; }

        public Dbzu04(SocialInsurance.Germany.Messages.Pocos.AAG.DBZU04 value)
        {
            BaseValue = value;
        }

        public bool   IsBlock                                   => BaseValue != null;

        public string Kennung                                   => IsBlock ? BaseValue.KE : null;

        public int?   KennzeichenVerarbeitung                   => IsBlock ? BaseValue.KENNZV : (int?) null;

        public DateTime? ErstattungsZeitraumVon                 => IsBlock ? BaseValue.EZEITVOM.ToDateTimeUnspecified() : (DateTime?) null;

        public DateTime? ErstattungsZeitraumBis                 => IsBlock ? BaseValue.EZEITBIS.ToDateTimeUnspecified() : (DateTime?)null;

        public int?   ArtDerAbrechnung                          => IsBlock ? BaseValue.ARTAB : (int?) null;

        /// <summary>
        /// Converted the same way as the reimbursement period. Unlike MutmasslicherEntbindungstag,
        /// no ?. is used here.
        /// </summary>
        public DateTime? SchutzfristBeginn                      => IsBlock ? BaseValue.SFRISTVOM.ToDateTimeUnspecified() : (DateTime?)null;

        public DateTime? SchutzfristEnde                        => IsBlock ? BaseValue.SFRISTBIS.ToDateTimeUnspecified() : (DateTime?)null;

        public int?   BruttoEngeltMonatlich                     => IsBlock ? BaseValue.BRUTMON : (int?) null;

        public int?   NettoEntgeltTaeglich                      => IsBlock ? BaseValue.NETTG : (int?) null;

        public int?   NettoEntgeltMonatlich                     => IsBlock ? BaseValue.NETMON : (int?) null;

        public int?   ZuschussZumMuttergeld                     => IsBlock ? BaseValue.ZUMUG : (int?) null;

        public int?   NettoEntgeltTaeglichAusAndererBeschaeft   => IsBlock ? BaseValue.NETBESCH : (int?) null;

        /// <summary>
        /// Uses the null-conditional operator, so a present block with no MUTEN value still returns
        /// null instead of being converted.
        /// </summary>
        public DateTime? MutmasslicherEntbindungstag            => IsBlock ? BaseValue.MUTEN?.ToDateTimeUnspecified() : (DateTime?)null;
    }
}
