/*
 * Turns one BW0211 record into display strings for a contribution statement. The constructor wraps
 * the message in a Record.Bw02V11 and calls SetBlocks once. SetBlocks builds a multi-line employer
 * address through GetEmployerAddress and converts each signed amount to a formatted string through
 * SetCurrencFormat. The flag and employer getters read the wrapper on each call, and most of them
 * check for a null wrapper first, returning false, an empty string or null.
 */
using System;
using System.Collections.Generic;
using Quanedex.Common.Database;
using Quanedex.Entities;
using SocialInsurance.Germany.Messages.Pocos.BNA;

namespace QUANEDEX.Olump.Data.Classes.SV.V201601
{
    /// <summary>
    /// Beitragsnachweis
    /// </summary>
    public class BnaReport : IReport
    {
        /// <summary>
        /// Fehlertext
        /// </summary>
        private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! Beitragsnachweis nicht plausibel!";

        /// <summary>
        /// Daten Bw
        /// </summary>
        private Record.Bw02V11 BwData { get; set; }

        public BnaReport(BW0211 message)
        {
            // BwData must be assigned before SetBlocks, which returns early when it is null.
            this.BwData = new Record.Bw02V11(message);
            this.SetBlocks();
        }

        public bool IsDsme { get { return false; } }

        public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel { get { return EveMeldeDatenVerfahrensKuerzel.BNA; } }

        public string Kennung { get { return this.BwData.Kennung; } }

        /// <summary>
        /// True only when KennzeichenRechtskreis equals W, ignoring case.
        /// </summary>
        public bool IstWest { get { return this.BwData != null && this.BwData.KennzeichenRechtskreis.Equals("W", StringComparison.OrdinalIgnoreCase); } }

        /// <summary>
        /// True only when KennzeichenArt is exactly 1.
        /// </summary>
        public bool IstPermanent { get { return this.BwData != null && this.BwData.KennzeichenArt == 1; } }

        /// <summary>
        /// An exact ordinal comparison of the receiver number with a fixed string, so any padding
        /// or other spelling gives false.
        /// </summary>
        public bool IstMinijobZentrale { get { return this.BwData != null && this.BwData.BetriebsNrEmpfaenger == "98000006"; } }

        public string ArbeitgeberAdresse { get; private set; }

        /// <summary>
        /// When the wrapper is null, these employer getters return an empty string, not null.
        /// </summary>
        public string BetriebsNrArbeitgeber { get { return this.BwData == null ? string.Empty : this.BwData.BetriebsnummerArbeitgeber; } }

        public string SteuernummerArbeitgeber { get { return this.BwData == null ? string.Empty : this.BwData.SteuernummerArbeitgeber; } }

        public string BetriebsNrEmpfaenger { get { return this.BwData == null ? string.Empty : this.BwData.BetriebsNrEmpfaenger; } }

        /// <summary>
        /// The cast to DateTime? gives both branches of the conditional a common type with null.
        /// </summary>
        public DateTime? BeginnNachweisZeitraum { get { return this.BwData == null ? null : (DateTime?)this.BwData.BeginnNachweisZeitraum; } }
        public DateTime? EndeNachweisZeitraum { get { return this.BwData == null ? null : (DateTime?)this.BwData.EndeNachweisZeitraum; } }

        public string BeitragKv1000 { get; private set; }

        public string BeitragKv3000 { get; private set; }

        public string PauschalbeitragKv6000 { get; private set; }

        public string ZusatzbeitragPflichtbeitraege { get; private set; }

        public string BeitragRv0100 { get; private set; }

        public string BeitragRv0300 { get; private set; }

        public string PauschalbeitragRv0500 { get; private set; }

        public string BeitragAv0010 { get; private set; }

        public string BeitragAv0020 { get; private set; }

        public string UmlageIg0050 { get; private set; }

        public string BeitragPv { get; private set; }

        public string UmlageKaU1 { get; private set; }

        public string UmlageMaU2 { get; private set; }

        public string PauschsteuerGeringfgBeschaeftigter { get; private set; }

        public string Zwischensumme { get; private set; }

        public string BeitragFreiwilligKv { get; private set; }

        public string ZusatzbeitragKVFreiwillig { get; private set; }

        public string BeitragFreiwilligPv { get; private set; }

        public string ErstattungArbeitgeberAufwendungenKm { get; private set; }

        public string Summe { get; private set; }

        public IReadOnlyCollection<Block.Dbfe> DbfeBlocks { get; private set; }

        /// <summary>
        /// Eigenschaften belegen.
        /// </summary>
        private void SetBlocks()
        {
            // Wenn kein DatenBlock vorhanden wurde etwas falsch benannt -> Abbruch!
            if (this.BwData == null)
            {
                // An early return leaves the address and every amount string null.
                return;
            }

            this.ArbeitgeberAdresse = this.GetEmployerAddress();
            // Each amount is paired with its own sign field, and each assignment reads only
            // BwData, so the order of these lines is free.
            this.BeitragKv1000 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragKv1000, this.BwData.BeitragKv1000);
            this.BeitragKv3000 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragKv3000, this.BwData.BeitragKv3000);
            this.PauschalbeitragKv6000 = this.SetCurrencFormat(this.BwData.VorzeichenPauschalBeitragKv6000, this.BwData.PauschalbeitragKv6000);
            this.ZusatzbeitragPflichtbeitraege = this.SetCurrencFormat(this.BwData.VorzeichenZusatzbeitrag, this.BwData.Zusatzbeitrag);
            this.BeitragRv0100 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragRv0100, this.BwData.BeitragRv0100);
            this.BeitragRv0300 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragRv0300, this.BwData.BeitragRv0300);
            this.PauschalbeitragRv0500 = this.SetCurrencFormat(this.BwData.VorzeichenPauschalbeitragRv0500, this.BwData.PauschalbeitragRv0500);
            this.BeitragAv0010 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragAv0010, this.BwData.BeitragAv0010);
            this.BeitragAv0020 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragAv0020, this.BwData.BeitragAv0020);
            this.UmlageIg0050 = this.SetCurrencFormat(this.BwData.VorzeichenUmlageIg0050, this.BwData.UmlageIg0050);
            this.BeitragPv = this.SetCurrencFormat(this.BwData.VorzeichenBeitragPv, this.BwData.BeitragPv);
            this.UmlageKaU1 = this.SetCurrencFormat(this.BwData.VorzeichenUmlageKaU1, this.BwData.UmlageKaU1);
            this.UmlageMaU2 = this.SetCurrencFormat(this.BwData.VorzeichenUmlageMaU2, this.BwData.UmlageMaU2);
            this.PauschsteuerGeringfgBeschaeftigter = this.SetCurrencFormat(this.BwData.VorzeichenPauschsteuerGeringfgBeschaeftigter, this.BwData.PauschsteuerGeringfgBeschaeftigter);
            // Zwischensumme and Summe are taken from the record's own fields, not added up from
            // the amounts above.
            this.Zwischensumme = this.SetCurrencFormat(this.BwData.VorzeichenZwischensumme, this.BwData.Zwischensumme);
            this.BeitragFreiwilligKv = this.SetCurrencFormat(this.BwData.VorzeichenBeitragFreiwilligKv, this.BwData.BeitragFreiwilligKv);
            this.ZusatzbeitragKVFreiwillig = this.SetCurrencFormat(this.BwData.VorzeichenZusatzbeitragKvFrei, this.BwData.ZusatzbeitragKvFrei);
            this.BeitragFreiwilligPv = this.SetCurrencFormat(this.BwData.VorzeichenBeitragFreiwilligPv, this.BwData.BeitragFreiwilligPv);
            this.ErstattungArbeitgeberAufwendungenKm = this.SetCurrencFormat(this.BwData.VorzeichenErstattungArbeitgeberAufwendungenKm, this.BwData.ErstattungArbeitgeberAufwendungenKm);
            this.Summe = this.SetCurrencFormat(this.BwData.VorzeichenSumme, this.BwData.Summe);
        }

        /// <summary>
        /// Formatierte Währung zurückgeben.
        /// </summary>
        /// <param name="sign">Vorzeichen</param>
        /// <param name="value">Wert</param>
        /// <returns>Formatieter Wert für Ausgabe</returns>
        private string SetCurrencFormat(string sign, int value)
        {
            // Unlike GetFormatedCurrency in BeaReport, only a sign that trims to exactly "+" is
            // positive; null, blank and every other sign negate the value.
            var sgn = (sign ?? string.Empty).Trim() == "+" ? decimal.One : decimal.MinusOne;
            // The integer holds hundredths: 150000 with sign "+" gives 1500.00, while the same
            // value with a blank sign gives -1500.00, and both are formatted with the "N" pattern.
            var val = Convert.ToDecimal(value) / 100 * sgn;
            return val.ToString("N", Utils.CultureDE);
        }

        private string GetEmployerAddress()
        {
            var sb = new System.Text.StringBuilder();
            var txt = string.Empty;

            // Each non-empty part becomes its own line, and AppendLine adds a line break after
            // every line, the last one included.
            txt = this.BwData.Name1Arbeitgeber;
            if (!string.IsNullOrEmpty(txt))
            {
                sb.AppendLine(txt);
            }

            txt = this.BwData.Name2Arbeitgeber;
            if (!string.IsNullOrEmpty(txt))
            {
                sb.AppendLine(txt);
            }

            txt = this.BwData.StraßePostfachArbeitgeber;
            if (!string.IsNullOrEmpty(txt))
            {
                sb.AppendLine(txt);
            }

            // Postal code and town share one line; trimming drops the separating space when one is
            // missing, and the line is skipped when both are.
            txt = string.Format("{0} {1}", this.BwData.PostleitzahlArbeitgeber, this.BwData.OrtArbeitgeber).Trim();
            if (!string.IsNullOrEmpty(txt))
            {
                sb.AppendLine(txt);
            }

            // Returns an empty string when every address part is empty.
            return sb.ToString();
        }
    }
}
