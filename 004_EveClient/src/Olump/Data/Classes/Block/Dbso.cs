/*
 * Wraps an optional DBSO record and exposes its fields as nullable properties that read null when
 * the record is absent.
 */
using SocialInsurance.Germany.Messages.Pocos;
using System;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbso : IBlock
    {
        private DBSO BaseValue { get; set; }

        public Dbso(DBSO value)
        {
            this.BaseValue = value;
        }

        public bool IsBlock => this.BaseValue != null;

        public string Kennung => IsBlock ? this.BaseValue.KE : null;

        public string KennzeichenStorno => IsBlock ? this.BaseValue.KENNZSTSO : null;

        /// <summary>
        /// The stored date is set to midnight first, so the resulting DateTime has a zero time of
        /// day.
        /// </summary>
        public DateTime? ZeitraumBeginn => IsBlock ? (DateTime?)this.BaseValue.ZRBGSO.AtMidnight().ToDateTimeUnspecified() : null;
    }
}
