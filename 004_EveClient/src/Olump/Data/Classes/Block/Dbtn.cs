/*
 * Wraps an optional DBTN record and renders its fields as strings and dates: each boolean flag
 * becomes "J" or "N", and each optional date becomes a DateTime. Unlike the other properties, the
 * date getters are not nullable. A missing record and a missing date both give DateTime.MinValue,
 * so a DATENTSO of null and no record at all return the same DatumEntscheidungSofortMeldepflicht.
 * Callers must check IsBlock to tell these cases apart.
 */
using SocialInsurance.Germany.Messages.Pocos;
using System;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbtn : IBlock
    {
        private DBTN BaseValue { get; set; }

        /// <summary>
        /// Stores the record as given, and a null argument is allowed and makes IsBlock false.
        /// </summary>
        public Dbtn(DBTN value)
        {
            this.BaseValue = value;
        }

        /// <summary>
        /// Every getter tests this first, so no property dereferences a null record.
        /// </summary>
        public bool IsBlock => this.BaseValue != null;

        public string Kennung => this.IsBlock ? this.BaseValue.KE : null;

        /// <summary>
        /// Gives three results: null without a record, otherwise "J" when SOFOPFL is true and "N"
        /// when it is false. INSOLVUPFL and U1PFL use the same mapping.
        /// </summary>
        public string UnterliegtSofortMeldepflicht => this.IsBlock ? (this.BaseValue.SOFOPFL ? "J" : "N") : null;

         ///<seealso cref="DBTN.DATENTSO"/>
        public DateTime DatumEntscheidungSofortMeldepflicht => this.IsBlock
                                                                   ? this.BaseValue.DATENTSO?.ToDateTimeUnspecified() ??
                                                                     DateTime.MinValue
                                                                   : DateTime.MinValue;

        ///<seealso cref="DBTN.GUELTSO"/>
        public DateTime DatumAbWannSofortMeldepflicht => this.IsBlock
                                                             ? this.BaseValue.GUELTSO?.ToDateTimeUnspecified() ??
                                                               DateTime.MinValue
                                                             : DateTime.MinValue;

        ///<seealso cref="DBTN.BBNRENTSO"/>
        public string BetriebsNrKksEntschSofortMeldepflicht => this.IsBlock ? this.BaseValue.BBNRENTSO : null;

        ///<seealso cref="DBTN.INSOLVUPFL"/>
        public string BetriebUnterliegtInsolvenzUmlagePflicht => this.IsBlock ? (this.BaseValue.INSOLVUPFL ? "J" : "N") : null;

        ///<seealso cref="DBTN.DATENTIU"/>
        public DateTime DatumEntscheidungInsolvenzUmlagePflicht => this.IsBlock
                                                                       ? this.BaseValue.DATENTIU?.ToDateTimeUnspecified() ??
                                                                         DateTime.MinValue
                                                                       : DateTime.MinValue;

        ///<seealso cref="DBTN.GUELTIU"/>
        public DateTime DatumAbWannInsolvenzUmlagePflicht => this.IsBlock
                                                                 ? this.BaseValue.GUELTIU?.ToDateTimeUnspecified() ?? DateTime.MinValue
                                                                 : DateTime.MinValue;

        ///<seealso cref="DBTN.BBNRENTIU"/>
        public string BetriebsNrKksEntschInsolvenzUmlagePflicht => this.IsBlock ? this.BaseValue.BBNRENTIU : null;

        ///<seealso cref="DBTN.U1PFL"/>
        public string BetriebUnterliegtPflichtU1 => this.IsBlock ? (this.BaseValue.U1PFL ? "J" : "N") : null;

        ///<seealso cref="DBTN.DATENTU1"/>
        public DateTime DatumEntscheidungPflichtU1 => this.IsBlock ? this.BaseValue.DATENTU1?.ToDateTimeUnspecified() ?? DateTime.MinValue : DateTime.MinValue;

        ///<seealso cref="DBTN.GUELTU1"/>
        public DateTime DatumGueltigkeitPflichtU1 => this.IsBlock ? this.BaseValue.GUELTU1?.ToDateTimeUnspecified() ?? DateTime.MinValue : DateTime.MinValue;

        ///<seealso cref="DBTN.BBNRENTU1"/>
        public string BetriebsNrKksEntscheidungPflichtU1 => this.IsBlock ? this.BaseValue.BBNRENTU1 : null;
    }
}
