/*
 * Wraps an optional DBUV02 record and its repeated UV entries. The constructor wraps every UV
 * element in a Dbuvw02 in source order and stores them in Wiederholungen. That collection ends up
 * empty, never null, when either the record or its UV list is missing. Dbuvw02 exposes one entry's
 * fields, each reading null when the entry is absent.
 */
using SocialInsurance.Germany.Messages.Pocos;
using System.Collections.Generic;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbuv02 : IBlock
    {
        private DBUV02 BaseValue { get; set; }

        public Dbuv02(DBUV02 value)
        {
            this.BaseValue = value;

            var _wiederholungen = new List<Dbuvw02>();

            if (!this.IsBlock)
            {
                this.Wiederholungen = _wiederholungen;
                return;
            }

            // The UV list can be null on an existing record, and this guard keeps the loop from
            // throwing.
            if (this.BaseValue.UV == null)
            {
                this.Wiederholungen = _wiederholungen;
                return;
            }

            foreach (var current in this.BaseValue.UV)
            {
                _wiederholungen.Add(new Dbuvw02(current));
            }

            this.Wiederholungen = _wiederholungen;
        }

        public bool IsBlock => this.BaseValue != null;

        public string Kennung => IsBlock ? this.BaseValue.KE : null;

        public int? AnzahlAngehaengterDatenbausteine => IsBlock ? (int?)this.BaseValue.ANUV : null;


        /// <seealso cref="DBUV02.UV"/>
        public IReadOnlyCollection<Dbuvw02> Wiederholungen { get; private set; }
    }

    public class Dbuvw02
    {
        private DBUV02.DBUV_UV BaseValue { get; set; }

        public Dbuvw02(DBUV02.DBUV_UV value)
        {
            this.BaseValue = value;
        }

        public bool IsBlock => this.BaseValue != null;

        public string BetriebsNrUvtGefahrTarif => IsBlock ? this.BaseValue.BBNRGT : null;

        public string Gefahrtarifstelle => IsBlock ? this.BaseValue.GTST : null;

        public int? BeitragspflichtigesArbeitsentgeltZurUv => IsBlock ? (int?)this.BaseValue.UVEG : null;

        /// <summary>
        /// Formatted with the invariant culture, so a fractional value prints with a period, as
        /// "7.5" rather than "7,5", whatever the current thread culture.
        /// </summary>
        public string GeleisteteArbeitsstunden => IsBlock ? this.BaseValue.ARBSTD.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;

        public string BetriebsnummerUvTraeger => IsBlock ? this.BaseValue.BBNRUV : null;
        public string Abgabegrund => IsBlock ? this.BaseValue.UVGD : null;

        public string MitgliedsnummerUv => IsBlock ? this.BaseValue.MNR : null;
    }
}
