/*
 * Exposes the birth data of a DBGB object: birth name with prefix and suffix, date of birth, sex
 * and GBOT. A null object makes IsBlock false and every property null.
 */
using System;
using Quanedex.SocialInsurance.Germany.Messages;
using NodaTime;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbgb : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBGB BaseValue { get; set; }

        public Dbgb(SocialInsurance.Germany.Messages.Pocos.DBGB value)
        {
            BaseValue = value;
        }

        public bool   IsBlock                    => BaseValue != null;

        public string Kennung                    => IsBlock ? BaseValue.KE : null;

        public string Geburtsname                => IsBlock ? BaseValue.GBNA : null;

        public string VorsatzwortGeburtsname     => IsBlock ? BaseValue.GBVORSA : null;

        public string NamenszusatzGeburtsname    => IsBlock ? BaseValue.GBNAZU : null;

        /// <summary>
        /// AtMidnight turns GBDT into a date-time at 00:00. ToDateTimeUnspecified then gives a
        /// DateTime with DateTimeKind.Unspecified, so no time-zone shift moves the calendar day.
        /// </summary>
        public DateTime? Geburtsdatum              => IsBlock ? (DateTime?) BaseValue.GBDT.AtMidnight().ToDateTimeUnspecified() : null;

        public string Geschlecht                 => IsBlock ? BaseValue.GE : null;

        public string GBOT                       => IsBlock ? BaseValue.GBOT : null;
    }
}
