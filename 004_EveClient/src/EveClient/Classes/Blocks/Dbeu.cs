/*
 * Wraps a DBEU object and exposes its country-of-birth code and its European insurance number.
 * Both read as null when the wrapped object is null.
 */
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbeu : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBEU BaseValue { get; set; }

        public Dbeu(SocialInsurance.Germany.Messages.Pocos.DBEU value)
        {
            BaseValue = value;
        }

        public bool   IsBlock               => BaseValue != null;

        public string Kennung               => IsBlock ? BaseValue.KE : null;

        public int?   Geburtsland    => IsBlock ? BaseValue.GBLD : (int?) null;

        public string EuropaeischeVsnr      => IsBlock ? BaseValue.EUVSNR : null;
    }
}
