/*
 * Wraps a DBUV_UV record under readable property names; each property returns null when no record
 * was passed, so callers check IsBlock or handle nulls instead of hitting a
 * NullReferenceException.
 */
using static SocialInsurance.Germany.Messages.Pocos.DBUV0301;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbuvw0301
    {
        private DBUV_UV     BaseValue { get; set; }

        public Dbuvw0301(DBUV_UV value)
        {
            BaseValue = value;
        }

        public bool IsBlock => BaseValue != null;

        public string BetriebsNrUvtGefahrTarif => IsBlock ? BaseValue.BBNRGT : null;

        public string Gefahrtarifstelle => IsBlock ? BaseValue.GTST : null;

        public int? BeitragspflichtigesArbeitsentgeltZurUv => IsBlock ? BaseValue.UVEG : (int?) null;

        /// <summary>
        /// Returns an empty string whether or not a record is present; no DBUV_UV field is read.
        /// </summary>
        public string GeleisteteArbeitsstunden => string.Empty;

        public string BetriebsnummerUvTraeger => IsBlock ? BaseValue.BBNRUV : null;

        public string Abgabegrund => IsBlock ? BaseValue.UVGD : null;

        public string MitgliedsnummerUv => IsBlock ? BaseValue.MNR : null;
    }
}
