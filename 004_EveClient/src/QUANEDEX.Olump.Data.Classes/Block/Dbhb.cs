/*
 * Wraps a DBHB message object and exposes its KE, VZHB and HB fields as read-only properties, each
 * null when the wrapped value is null.
 */
namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbhb : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBHB BaseValue { get; set; }

        public Dbhb(SocialInsurance.Germany.Messages.Pocos.DBHB value)
        {
            this.BaseValue = value;
        }

        public bool IsBlock { get { return this.BaseValue != null; } }

        /// <summary>
        /// Kennung Gruppenanfang
        /// </summary>
        public string Kennung { get { return IsBlock ? this.BaseValue.KE : null; } }

        public string VorzeichenHoeherversicherung { get { return IsBlock ? this.BaseValue.VZHB : null; } }

        /// <summary>
        /// HB is lifted to int? so a missing block can read as null.
        /// </summary>
        public int? Hoeherversicherung { get { return IsBlock ? this.BaseValue.HB : (int?)null; } }

    }
}
