/*
 * Exposes the payment fields of a DBBV object: the transfer-or-offset indicator, the offset month,
 * IBAN, BIC, account holder and purpose text. Every field is null when no object was passed in.
 */
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbbv : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBBV BaseValue { get; set; }

        public Dbbv(SocialInsurance.Germany.Messages.Pocos.DBBV value)
        {
            BaseValue = value;
        }

        public bool   IsBlock               => BaseValue != null;

        public string Kennung               => IsBlock ? BaseValue.KE : null;

        /// <summary>
        /// The numeric code is lifted to int?, so the absent case can return null alongside real
        /// values.
        /// </summary>
        public int?   UberweisungOderVerrechnung => IsBlock ? BaseValue.ÜBVER : (int?) null;

        public int?   VerreichnungMitBeitragsMonat => IsBlock ? BaseValue.VERMO : (int?)null;

        public string KontonummerIban       => IsBlock ? BaseValue.IBAN : null;

        public string Bic                   => IsBlock ? BaseValue.BIC : null;

        public string AngabenKontoinhaber   => IsBlock ? BaseValue.KTOINH : null;

        public string Verwendungszweck      => IsBlock ? BaseValue.VERWZWECK : null;
    }
}
