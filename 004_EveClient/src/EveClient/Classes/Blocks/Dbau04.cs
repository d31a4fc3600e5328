/*
 * Wraps a DBAU04 message record and exposes its fields as properties, each checking IsBlock first
 * so a wrapper around null never dereferences it. Numeric fields pass through as int?, date fields
 * are converted from NodaTime values to DateTime, and boolean flags become the strings "J" or "N".
 */
using System;
using Quanedex.SocialInsurance.Germany.Messages;
using NodaTime;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbau04 : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.AAG.DBAU04 BaseValue { get; set; }

        /// <summary>
        /// Accepts null; IsBlock is then false and every property returns its fallback instead of
        /// throwing.
        /// </summary>
        public Dbau04(SocialInsurance.Germany.Messages.Pocos.AAG.DBAU04 value)
        {
            BaseValue = value;
        }

        /// <summary>
        /// Guard for every property below; the wrapped value is assigned only here in the
        /// constructor, so the result is fixed per instance.
        /// </summary>
        public bool    IsBlock                                     => BaseValue != null;

        public string  Kennung                                     => IsBlock ? BaseValue.KE : null;

        public int?    KennzeichenVerarbeitung                     => IsBlock ? BaseValue.KENNZV : (int?) null;

        /// <summary>
        /// ToDateTimeUnspecified gives a DateTime with Kind Unspecified, so no time-zone shift is
        /// applied; ErstattungsZeitraumBis and LetzterArbeitstag work the same way.
        /// </summary>
        public DateTime? ErstattungsZeitraumVon                      => IsBlock ? BaseValue.EZEITVOM.ToDateTimeUnspecified() : (DateTime?) null;

        public DateTime? ErstattungsZeitraumBis                      => IsBlock ? BaseValue.EZEITBIS.ToDateTimeUnspecified() : (DateTime?) null;

        public int?    ArtDerAbrechnung                            => IsBlock ? BaseValue.ARTAB : (int?) null;

        public int?    Entgelt                                     => IsBlock ? BaseValue.EG : (int?) null;

        public int?    ArtDesEntgelt                               => IsBlock ? BaseValue.ARTEG : (int?) null;

        /// <summary>
        /// Nested conditional: with no block the result is "N", not null, unlike the int? and
        /// DateTime? properties, so a missing block looks the same as a false flag.
        /// </summary>
        public string  Abtretung                                   => IsBlock ? BaseValue.ABTG ? "J" : "N" : "N";

        public int?    AusfallZeit                                 => IsBlock ? BaseValue.AUSFALLZ : (int?) null;

        public int?    ArtDerAusfallZeit                           => IsBlock ? BaseValue.ARTAUSFALLZ : (int?) null;

        public int?    ArbeitszeitWoechentlich                     => IsBlock ? BaseValue.AZWOECH : (int?) null;

        public int?    ArbeitszeitTaeglich                         => IsBlock ? BaseValue.AZTGL : (int?) null;

        public int?    BruttoEntgeltFortgezahlt                    => IsBlock ? BaseValue.FBRUTAU : (int?) null;

        public int?    ArbeitgeberAnteilFortgezahlt                => IsBlock ? BaseValue.FAGANT : (int?) null;

        public int?    ErstattungsSatz                             => IsBlock ? BaseValue.ESATZ : (int?) null;

        public int?    ErstattungsBeitrag                          => IsBlock ? BaseValue.EBU : (int?) null;

        public int?    UrsacheArbeitsunfaehigkeit                  => IsBlock ? BaseValue.URAU : (int?) null;

        /// <summary>
        /// Same mapping as Abtretung: true gives "J", false or no block gives "N".
        /// </summary>
        public string  KennzeichenErsterAuTagGearbeitet            => IsBlock ? BaseValue.AUTG ? "J" : "N" : "N";

        public DateTime? LetzterArbeitstag                           => IsBlock ? BaseValue.LAT.ToDateTimeUnspecified() : (DateTime?) null;

        /// <summary>
        /// Passed through unchanged like the other int? fields, with no scaling or unit conversion
        /// here.
        /// </summary>
        public int?    ErstattungsfaehigeAgZuwendungen             => IsBlock ? BaseValue.EZB : (int?) null;
    }
}
