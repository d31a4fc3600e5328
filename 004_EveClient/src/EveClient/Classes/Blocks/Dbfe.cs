/*
 * Splits the single FE text of a DBFE object into an error number and a message text.
 */
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbfe : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBFE BaseValue { get; set; }

        public Dbfe(SocialInsurance.Germany.Messages.Pocos.DBFE value)
        {
            BaseValue = value;
        }

        public bool   IsBlock                    => BaseValue != null;

        public string Kennung                    => IsBlock ? BaseValue.KE : null;

        /// <summary>
        /// Takes characters 0 to 6 as the number. Message takes everything from index 8 and drops
        /// the character at index 7. For a 20-character FE this gives 7 and 12 characters.
        /// </summary>
        public string ErrorNumber                => IsBlock ? BaseValue?.FE?.Substring(0, 7) : null;

        public string InternalMessage            { get; private set; }

        public string Message                    => IsBlock ? BaseValue?.FE?.Substring(8) : null;
    }

}
