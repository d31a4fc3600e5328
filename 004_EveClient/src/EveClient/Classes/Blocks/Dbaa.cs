/*
 * Wraps a DBAA message object and exposes its contact-person fields and its company name and
 * address fields under readable property names. The wrapped object may be null, and every accessor
 * then returns null instead of throwing.
 */
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{

    public class Dbaa : IBlock
    {
        /// <summary>
        /// Set once by the constructor and only read afterwards. Null is accepted and means the
        /// block is absent.
        /// </summary>
        private SocialInsurance.Germany.Messages.Pocos.DBAA BaseValue { get; set; }

        public Dbaa(SocialInsurance.Germany.Messages.Pocos.DBAA value)
        {
            BaseValue = value;
        }

        /// <summary>
        /// Every other property tests this first. When it is false, each of them short-circuits to
        /// null, so BaseValue is never dereferenced.
        /// </summary>
        public bool   IsBlock                    => BaseValue != null;

        public string Kennung                    => IsBlock ? BaseValue.KE : null;

        public string AnredeAnsprechpartnerAAG   => IsBlock ? BaseValue.ANRAA : null;

        public string NameAnsprechpartnerAAG     => IsBlock ? BaseValue.NAMEAA : null;

        public string TelefonAnsprechpartnerAAG  => IsBlock ? BaseValue.TELAA : null;

        public string FaxAnsprechpartnerAAG      => IsBlock ? BaseValue.FAXAA : null;

        public string EmailAnsprechpartnerAAG    => IsBlock ? BaseValue.EMAILAA : null;

        public string Name1Betrieb               => IsBlock ? BaseValue.NABE1 : null;

        public string Name2Betrieb               => IsBlock ? BaseValue.NABE2 : null;

        public string Name3Betrieb               => IsBlock ? BaseValue.NABE3 : null;

        public string PlzBetrieb                 => IsBlock ? BaseValue.PLZB : null;

        public string OrtBetrieb                 => IsBlock ? BaseValue.ORTB : null;

        public string StrasseBetrieb             => IsBlock ? BaseValue.STRB : null;

        public string HausNrBetrieb              => IsBlock ? BaseValue.NRB : null;
    }
}
