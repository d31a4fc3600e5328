/*
 * Wraps a DBPA message object and exposes its name, address, postbox and flag fields as read-only
 * string properties. Each property reads the wrapped object on every access and returns null when
 * the constructor received null.
 */
namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbpa : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBPA BaseValue { get; set; }

        public Dbpa(SocialInsurance.Germany.Messages.Pocos.DBPA value)
        {
            this.BaseValue = value;
        }

        /// <summary>
        /// Every accessor below checks this first, so a Dbpa built from null stays usable and
        /// reports null throughout.
        /// </summary>
        public bool IsBlock { get { return this.BaseValue != null; } }

        /// <summary>
        /// Kennung Gruppenanfang
        /// </summary>
        public string Kennung { get { return IsBlock ? this.BaseValue.KE : null; } }

        /// <summary>
        /// The three name parts are passed on separately, not joined into one string.
        /// </summary>
        public string BetriebAbweichendName1 { get { return IsBlock ? this.BaseValue.NAMEPA1 : null; } }

        public string BetriebAbweichendName2 { get { return IsBlock ? this.BaseValue.NAMEPA2 : null; } }

        public string BetriebAbweichendName3 { get { return IsBlock ? this.BaseValue.NAMEPA3 : null; } }

        public string BetriebAbweichendPlz { get { return IsBlock ? this.BaseValue.PLZPA : null; } }

        public string BetriebAbweichendOrt { get { return IsBlock ? this.BaseValue.ORTPA : null; } }

        public string BetriebAbweichendStrasse { get { return IsBlock ? this.BaseValue.STRPA : null; } }

        public string BetriebAbweichendHausnummer { get { return IsBlock ? this.BaseValue.HNRPA : null; } }

        public string BetriebAbweichendPlzPostfach { get { return IsBlock ? this.BaseValue.PLZPO : null; } }

        public string Postfach { get { return IsBlock ? this.BaseValue.POSTFACH : null; } }

        public string LaenderkennzeichenPostanschrift { get { return IsBlock ? this.BaseValue.LDKZPA : null; } }

        public string KennzeichenLoeschenPostanschrift { get { return IsBlock ? this.BaseValue.KENNZLPA : null; } }
    }
}
