/*
 * Wraps an optional DBRG record together with its repeated BESCH entries, exposing each field as a
 * nullable property that reads null when the record is absent. The constructor runs once, wraps
 * every BESCH element in a Dbrgw in the same order, and stores the result in Wiederholungen. Dbrgw
 * applies the same null-guarded pattern to a single entry. Both classes turn the numeric postal
 * code into a zero-padded five-character string.
 */
using SocialInsurance.Germany.Messages.Pocos;
using System;
using System.Collections.Generic;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbrg : IBlock
    {
        private DBRG BaseValue { get; set; }

        /// <summary>
        /// Wiederholungen is assigned on every path, so it is never null: a null record and a null
        /// BESCH list both leave it as an empty collection.
        /// </summary>
        public Dbrg(DBRG value)
        {
            this.BaseValue = value;

            var _wiederholungen = new List<Dbrgw>();

            if (!this.IsBlock)
            {
                this.Wiederholungen = _wiederholungen;
                return;
            }

            // BESCH may be null even when the record exists, and iterating it would throw.
            if (this.BaseValue.BESCH == null)
            {
                this.Wiederholungen = _wiederholungen;
                return;
            }

            // Each element is wrapped as it is, so a null element gives a Dbrgw whose IsBlock is
            // false.
            foreach (var current in this.BaseValue.BESCH)
            {
                _wiederholungen.Add(new Dbrgw(current));
            }

            this.Wiederholungen = _wiederholungen;
        }

        public bool IsBlock => this.BaseValue != null;

        public string Kennung => IsBlock ? this.BaseValue.KE : null;

        public DateTime? ZeitraumBeginn => IsBlock ? (DateTime?)this.BaseValue.ZRBG.ToDateTimeUnspecified() : null; 

        public DateTime? ZeitraumEnde => IsBlock ? (DateTime?)this.BaseValue.ZREN.ToDateTimeUnspecified() : null;

        public string Waehrungskennzeichen => IsBlock ? this.BaseValue.WG : null;

        public int? Entgelt => IsBlock ? (int?)this.BaseValue.EG : null;

        public string BeitragsgruppeAnlage1 => IsBlock ? this.BaseValue.BYGR : null;

        public string BetriebsNrArbeitgebers => IsBlock ? this.BaseValue.BBNRAG : null;

        public string BetriebsNrKrankenkasse => IsBlock ? this.BaseValue.BBNRKK : null;

        public string Betriebsname1 => IsBlock ? this.BaseValue.NABE1 : null;
    
        public string Betriebsname2 => IsBlock ? this.BaseValue.NABE2 : null;

        public string Strasse => IsBlock ? this.BaseValue.STR : null;

        /// <summary>
        /// Pads to five digits with leading zeros, so a stored 1067 becomes "01067". Values with
        /// five or more digits pass through unchanged, and an absent record gives null.
        /// </summary>
        public string Postleitzahl => PostleitzahlInt.HasValue ? PostleitzahlInt.ToString().PadLeft(5, '0') : null;
       
        /// <summary>
        /// Private numeric source for Postleitzahl, which exposes the padded string form.
        /// </summary>
        private int? PostleitzahlInt => IsBlock ? (int?)this.BaseValue.PLZ : null;

        public string Ort => IsBlock ? this.BaseValue.ORT : null;

        public int? PersonengruppenKennzeichen => IsBlock ? (int?)this.BaseValue.PERSGR : null;

        private int? Endgelt => IsBlock ? (int?)this.BaseValue.EG : null;

        public string Pzb => IsBlock ? this.BaseValue.PZB : null;

        public int? AnzahlTageEingegangeneMeldungen => IsBlock ? (int?)this.BaseValue.ZLTG : null;

        public int? AnzahlAngehaengterDatenbausteine => IsBlock ? (int?)this.BaseValue.ANRG : null;

        /// <seealso cref="DBRG.BESCH"/>
        public IReadOnlyCollection<Dbrgw> Wiederholungen { get; private set; }
    }

    /// <summary>
    /// Wraps one BESCH entry of a DBRG record and is built by the Dbrg constructor. Every property
    /// reads null when its entry is null.
    /// </summary>
    public class Dbrgw
    {
        private DBRG.DBRG_BESCH BaseValue { get; set; }

        public Dbrgw(DBRG.DBRG_BESCH value)
        {
            this.BaseValue = value;
        }

        public bool IsBlock => this.BaseValue != null;

        public DateTime? ZeitraumBegin => IsBlock ? (DateTime?)this.BaseValue.ZRBGNN.ToDateTimeUnspecified() : null;

        public DateTime? ZeitraumEnde => IsBlock ? (DateTime?)this.BaseValue.ZRENNN.ToDateTimeUnspecified() : null;

        public int? Personengruppenkennzeichen => IsBlock ? (int?)this.BaseValue.PERSGRNN : null;

        public int? AnzahlTageEingegangeneMeldungen => IsBlock ? (int?)this.BaseValue.ZLTGNN : null;

        public string Waehrungskennzeichen => IsBlock ? this.BaseValue.WGNN : null;

        public string BeitragsgruppeAnlage1 => IsBlock ? this.BaseValue.BYGRNN : null;

        public string BetriebsNrArbeitgeber => IsBlock ? this.BaseValue.BBNRAGNN : null;

        public string BetriebsNrKrankenkasseBeschäftigung => IsBlock ? this.BaseValue.EPNRNN : null;

        public string Hinweis => IsBlock ? this.BaseValue.HWNN : null;

        public string Betriebsname1 => IsBlock ? this.BaseValue.NABE1NN : null;

        public string Betriebsname2 => IsBlock ? this.BaseValue.NABE2NN : null;

        public string Strasse => IsBlock ? this.BaseValue.STRNN : null;

        /// <summary>
        /// Uses the same zero padding as Dbrg.Postleitzahl, applied to PLZNN.
        /// </summary>
        public string Postleitzahl => PostleitzahlInt.HasValue ? PostleitzahlInt.ToString().PadLeft(5, '0') : null;

        private int? PostleitzahlInt => IsBlock ? (int?)this.BaseValue.PLZNN : null;

        public string Ort => IsBlock ? this.BaseValue.ORTNN : null;

        public string Pzb => IsBlock ? this.BaseValue.PZBNN : null;

        private int? Endgelt => IsBlock ? (int?)this.BaseValue.EGNN : null;
    }
}
