/*
 * Wraps an optional DBVR record, exposing its fields as nullable properties that read null when
 * the record is absent. Abgabegrund and BereichsnummerVergabeanstalt come back as numbers, and
 * Versicherungsnummer as text.
 */
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbvr : IBlock
    {
        private DBVR BaseValue { get; set; }

        public Dbvr(DBVR value)
        {
            this.BaseValue = value;
        }

        public bool IsBlock => this.BaseValue != null;

        public string Kennung => IsBlock ? this.BaseValue.KE : null;

        public int? Abgabegrund => IsBlock ? (int?)this.BaseValue.GDMQ : null;

        public int? BereichsnummerVergabeanstalt => IsBlock ? (int?)this.BaseValue.BRNR : null;

        public string Versicherungsnummer => IsBlock ? this.BaseValue.VSNRZH : null;
    }
}
