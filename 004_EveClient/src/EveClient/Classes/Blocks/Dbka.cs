/*
 * Exposes a DBKA object's deviating company address: three name lines, postal code, town, street,
 * house number, and a post box with its own postal code. Every property is null when the wrapped
 * object is null.
 */
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbka : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBKA BaseValue { get; set; }

        public Dbka(SocialInsurance.Germany.Messages.Pocos.DBKA value)
        {
            BaseValue = value;
        }

        public bool   IsBlock                       => BaseValue != null;

        public string Kennung                       => IsBlock ? BaseValue.KE : null;

        public string BetriebAbweichendName1        => IsBlock ? BaseValue.NAME1 : null;

        public string BetriebAbweichendName2        => IsBlock ? BaseValue.NAME2 : null;

        public string BetriebAbweichendName3        => IsBlock ? BaseValue.NAME3 : null;

        /// <summary>
        /// There are two postal-code properties. This one reads PLZZU, while
        /// BetriebAbweichendPlzPostfach reads PLZPO, so keep them apart when mapping.
        /// </summary>
        public string BetriebAbweichendPlz          => IsBlock ? BaseValue.PLZZU : null;

        public string BetriebAbweichendOrt          => IsBlock ? BaseValue.ORT : null;

        public string BetriebAbweichendStrasse      => IsBlock ? BaseValue.STR : null;

        public string BetriebAbweichendHausnummer   => IsBlock ? BaseValue.HNR : null;

        public string BetriebAbweichendPlzPostfach  => IsBlock ? BaseValue.PLZPO : null;

        public string Postfach   => IsBlock ? BaseValue.POSTFACH : null;
    }
}
