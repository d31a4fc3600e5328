/*
 * Wraps one optional DBKV03 record and exposes its fields as nullable properties, so a caller
 * holding an absent record reads null instead of hitting a null reference.
 */
using SocialInsurance.Germany.Messages.Pocos;
using System;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbkv03 : IBlock
    {
        private DBKV03 BaseValue { get; set; }

        public Dbkv03(DBKV03 value)
        {
            this.BaseValue = value;
        }

        /// <summary>
        /// False when the constructor received null, and every other property checks this first.
        /// </summary>
        public bool IsBlock => this.BaseValue != null;

        public string Kennung => IsBlock ? this.BaseValue.KE : null;

        /// <summary>
        /// Reads false when there is no record, so an absent record looks the same as one whose
        /// flag is unset unless IsBlock is checked.
        /// </summary>
        public bool Stornierung => IsBlock && this.BaseValue.KENNZST;

        public int? SvTage => IsBlock ? (int?)this.BaseValue.SVTG : null;

        public DateTime? ZeitraumBeginn => IsBlock ? (DateTime?)this.BaseValue.ZRBGKV.ToDateTimeUnspecified() : null;

        public DateTime? ZeitraumEnde => IsBlock ? (DateTime?)this.BaseValue.ZRENKV.ToDateTimeUnspecified() : null;

        public int? EinmaligesEntgelt => IsBlock ? (int?)this.BaseValue.EZEG : null;

        public string BeitragsGruppe => IsBlock ? this.BaseValue.BYGR : null;

        public string KennzRechtskreis => IsBlock ? this.BaseValue.KENNZRK : null;

        public int? LaufendesEntgeltKvPv => IsBlock ? (int?)this.BaseValue.LFDKV : null;

        public int? LaufendesEntgeltRv => IsBlock ? (int?)this.BaseValue.LFDRV : null;

        public int? LaufendesEntgeltAv => IsBlock ? (int?)this.BaseValue.LFDAV : null;
    }
}
