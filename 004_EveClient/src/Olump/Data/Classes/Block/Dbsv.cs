/*
 * Wraps an optional DBSV record and renders its boolean KENNZSVA flag as "J" or "N", or as null
 * when the record is absent.
 */
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbsv : IBlock
    {
        private DBSV BaseValue { get; set; }

        public Dbsv(DBSV value)
        {
            this.BaseValue = value;
        }

        public bool IsBlock => this.BaseValue != null;

        public string Kennung => IsBlock ? this.BaseValue.KE : null;

        public string KennzeichenSvAusweis => !IsBlock ? null : (BaseValue.KENNZSVA ? "J" : "N");
    }
}
