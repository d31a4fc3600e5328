/*
 * Wraps a DBUV0301 record and, once in the constructor, turns each entry of its UV collection into
 * a Dbuvw0301 wrapper. Wiederholungen is never null: it is an empty list when the record or its UV
 * collection is null.
 */
using System.Collections.Generic;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbuv0301 : IBlock
    {
        private DBUV0301 BaseValue { get; }

        public Dbuv0301(DBUV0301 value)
        {
            BaseValue = value;

            var innerValue = new List<Dbuvw0301>();
            if (!IsBlock)
            {
                Wiederholungen = innerValue;
                return;
            }

            if (BaseValue.UV == null)
            {
                Wiederholungen = innerValue;
                return;
            }

            foreach (var voBlock in BaseValue.UV) innerValue.Add(new Dbuvw0301(voBlock));

            Wiederholungen = innerValue;
        }

        #region IBlock
        public bool IsBlock =>  BaseValue != null;

        public string Kennung => IsBlock ? BaseValue.KE : null;
        #endregion

        #region DBUV0301
        /// <summary>
        /// Taken as reported in ANUV; nothing checks it against the number of entries in
        /// Wiederholungen.
        /// </summary>
        public int? AnzahlAngehaengterDatenbausteine => IsBlock ? BaseValue.ANUV : (int?) null;

        public IReadOnlyCollection<Dbuvw0301> Wiederholungen { get; private set; }

        #endregion
    }
}
