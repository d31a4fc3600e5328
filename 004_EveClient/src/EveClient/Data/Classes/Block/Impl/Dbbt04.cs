using System;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbbt04 : IBlock
    {
        private DBBT04 BaseValue { get; }

        public Dbbt04(DBBT04 value)
        {
            BaseValue = value;
        }

        #region IBlock

        public bool IsBlock => BaseValue != null;

        public string Kennung => IsBlock ? BaseValue.KE : null;

        #endregion

        #region DBBT04

        /// <summary>
        /// "0" = Satz nicht storniert
        /// "1" = Satz storniert
        /// </summary>
        public string KennzeichenStorno => IsBlock ? BaseValue.KENNST : null;

        /// <summary>
        /// Voller Monat der Erstattung : Format: JJJJMM, bei Erstattung im übergeordneten Satz; alternativ "Zeitraum von" und "bis"
        /// </summary>
        public DateTime? ErstattungsZeitraumVon => IsBlock ? BaseValue.EZEITVOM.ToDateTimeUnspecified() : (DateTime?) null;

        /// <summary>
        /// Voller Monat der Erstattung: Format: JJJJMM, bei Erstattung im übergeordneten Satz; alternativ "Zeitraum von" und "bis"
        /// </summary>
        public DateTime? ErstattungsZeitraumBis => IsBlock ? BaseValue.EZEITBIS.ToDateTimeUnspecified() : (DateTime?) null;

        /// <summary>
        /// Art der Abrechnung
        /// "01" = Nachmeldung im Krankheitsfalle
        /// "02" = Abrechnung
        /// </summary>
        public int? ArtDerAbrechnung => IsBlock ? BaseValue.ARTAB : (int?) null;

        /// <summary>
        /// Brutto-Entgelt fortgezahlt
        /// </summary>
        public int? BruttoEntgeltFortgezahlt => IsBlock ? BaseValue.FBRUTAU : (int?) null;

        /// <summary>
        /// Arbeitgeber Anteil fortgezahlt
        /// </summary>
        public int? ArbeitgeberAnteilFortgezahlt => IsBlock ? BaseValue.FAGANT : (int?) null;

        /// <summary>
        /// Erstattungssatz bei noch nicht berechneten Erstattungen (ARTAB 02, MUTEN); erfasst werden nur Stellen bis einschl. Tausendstel-% nach dem Komma.
        /// </summary>
        public int? ErstattungsSatz => IsBlock ? BaseValue.ESATZ : (int?) null;

        /// <summary>
        /// Erstattungsbetrag
        /// </summary>
        public int? ErstattungsBetrag => IsBlock ? BaseValue.EBU : (int?) null;

        /// <summary>
        /// Art des BV (Feld 23, 24)
        /// 01 = Teilweises BV
        /// 02 = Individuelles BV
        /// 03 = Individuelles Teilzeit-BV
        /// 04 = Individuelles Voll-BV
        /// </summary>
        public int? ArtDesBeschaeftigungsVerbots => IsBlock ? BaseValue.ARTBV : (int?) null;

        /// <summary>
        /// Mutmaßlicher Entbindungstag (Feld 25)
        /// Das Feld muss bei Erst und Nachmeldungen der Erstattungsanzeige gefüllt sein.
        /// Bei Vollabrechnungen und bei Stornomeldungen darf das Feld nicht gefüllt sein.
        /// </summary>
        public DateTime? MutmasslicherEntbindungstag => IsBlock ? BaseValue.MUTEN?.ToDateTimeUnspecified() : null;

        /// <summary>
        /// Erstattungsfähige AG Zuwendungen
        /// Das Feld ist entsprechend der fehlenden Einzelnachweise bei nicht zusatzpflichtigen AN für Folgezeiträume frei gestellt.
        ///  Das bedeutet, dass der AG in den Nachmeldungen und Stornomeldungen den Inhalt des Betrages von der Erstmeldung (ohne Berücksichtigung des Stornokennzeichens) übernehmen kann.
        /// </summary>
        public int? ErstattungsfaehigeAgZuwendungen => IsBlock ? BaseValue.EZB : (int?) null;

        #endregion
    }
}
