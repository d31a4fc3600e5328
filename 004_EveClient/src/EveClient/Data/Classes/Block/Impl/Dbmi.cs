using System;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbmi : IBlock
    {
        private DBMI BaseValue { get; }

        public Dbmi(DBMI value)
        {
            BaseValue = value;
        }

        #region IBlock

        public bool IsBlock => BaseValue != null;

        public string Kennung => IsBlock ? BaseValue.KE : null;

        #endregion

        #region DBMI

        /// <summary>
        /// Numerische Angabe, die von der empfangenden Krankenkasse dem AN eindeutig zugeordnet wurde.
        /// Bei AG-Meldungen von Erstmeldungen (AN-Neuanmeldung) ist die Kennung des AN hier auf Null „0“ zu setzen.
        /// </summary>
        public string KennungArbeitnehmer => IsBlock ? BaseValue.KEAN : null;

        /// <summary>
        /// Familienname
        /// </summary>
        public string Familienname => IsBlock ? BaseValue.FMNA : null;

        /// <summary>
        /// Vorname
        /// </summary>
        public string Vorname => IsBlock ? BaseValue.VONA : null;

        /// <summary>
        /// Vorsatzwort
        /// </summary>
        public string Vorsatzwort => IsBlock ? BaseValue.VOSA : null;

        /// <summary>
        /// Namenszusatz
        /// </summary>
        public string Namenszusatz => IsBlock ? BaseValue.NAZU : null;

        /// <summary>
        /// Titel
        /// </summary>
        public string Titel => IsBlock ? BaseValue.TITEL : null;

        /// <summary>
        /// Geschlecht des AN.
        ///	1 = männlich, 2 = weiblich,
        /// leer bei Erstmeldungen (AN-Neuanmeldung)
        /// 3 = Divers
        /// 5 = unbestimmt
        /// </summary>
        public string Geschlecht => IsBlock ? BaseValue.GE : null;

        /// <summary>
        /// Geburtsdatum (JJJJMMTT), muss bei AN-Neuanmeldung in allen Fällen angegeben werden
        /// </summary>
        public DateTime? Geburtsdatum => IsBlock ? BaseValue.GBDT.ToDateTimeUnspecified() : (DateTime?) null;

        #endregion
    }
}
