/*
 * Exposes the address fields of a DBAN object as named string properties: country code, postal
 * code, town, street, house number and address suffix. A null object is allowed; IsBlock then
 * reports false and each field reads as null.
 */
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dban : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBAN BaseValue { get; set; }

        public Dban(SocialInsurance.Germany.Messages.Pocos.DBAN value)
        {
            BaseValue = value;
        }

        /// <summary>
        /// Checked before every field read, so a wrapper built with null never dereferences
        /// BaseValue.
        /// </summary>
        public bool   IsBlock                           => BaseValue != null;

        public string Kennung                           => IsBlock ? BaseValue.KE : null;

        public string LaenderKennzeichenKfz             => IsBlock ? BaseValue.LDKZ : null;

        public string Postleitzahl                      => IsBlock ? BaseValue.PLZ : null;

        public string Wohnort                           => IsBlock ? BaseValue.ORT : null;

        public string Strasse                           => IsBlock ? BaseValue.STR : null;

        public string Hausnummer                        => IsBlock ? BaseValue.NR : null;

        public string Anschriftenzusatz                 => IsBlock ? BaseValue.ADRZU : null;
    }
}
