/*
 * Turns one DSBE0201 record into display strings for a report. The constructor wraps the message
 * in a Record.Dsbe0201, copies KE from the raw message, and then calls SetBlocks once. SetBlocks
 * fills the stored properties: the months, the correction flag, birth date and sex, the signed SV
 * days, and the signed currency sums through GetFormatedCurrency. The remaining getters read the
 * wrapper on each call. The employer and member getters return null while IsData is false, and the
 * member getters also return null when the member identification block is absent.
 */
using System;
using System.Collections.Generic;

using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.SV.V201601
{
    /// <summary>
    /// Beitragsnachweis-Abruf
    /// </summary>
    public class BeaReport : IReport
    {
        /// <summary>
        /// Fehlertext
        /// </summary>
        private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! Beitragserhebung nicht plausibel!";

        /// <summary>
        /// Daten
        /// </summary>
        private QUANEDEX.Olump.Data.Classes.Record.Dsbe0201 DsbeData { get; set; }

        public BeaReport(DSBE0201 message)
        {
            // The wrapper must be assigned before SetBlocks runs, because SetBlocks reads nothing
            // but DsbeData.
            this.DsbeData = new Record.Dsbe0201(message);
            if (this.DsbeData == null)
            {
                throw new CreateMessageException(ErrorInvalidMessage, new List<IDatensatz> { message }, null);
            }

            // KE comes straight from the raw message, not from the wrapper, and it is set whether
            // or not SetBlocks later finds data.
            this.KE = message.KE;

            // SetBlocks runs once, so the stored strings reflect the record at construction time
            // only.
            this.SetBlocks();
        }

        public bool IsDsme { get { return false; } }

        public Quanedex.Entities.EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel { get { return Quanedex.Entities.EveMeldeDatenVerfahrensKuerzel.BEA; } }

        /// <summary>
        /// Sind Daten vorhanden?
        /// </summary>
        private bool IsData { get; set; }

        /// <summary>
        /// Eigenschaften belegen.
        /// </summary>
        private void SetBlocks()
        {
            // IsData is set before the early return so that it is valid in every case, because
            // every conditional getter below checks it.
            this.IsData = this.DsbeData != null;

            // Nur Daten auswerten, wenn sie vorhanden sind.
            if (!this.IsData)
            {
                // Returning here leaves every string property that SetBlocks assigns as null.
                return;
            }

            // Both months are rendered as a two-digit month, a dot and a four-digit year using
            // Utils.CultureDE.
            this.Abrechnungsmonat = this.DsbeData.Abrechnungsmonat.ToString("MM.yyyy", Utils.CultureDE);
            this.Meldungsmonat = this.DsbeData.Verarbeitungsmonat.ToString("MM.yyyy", Utils.CultureDE);
            // Only a Meldevorgang that is exactly K after trimming marks a correction; null is
            // mapped to empty and so gives false.
            this.IstKorrektur = (this.DsbeData.Meldevorgang ?? string.Empty).Trim() == "K";

            // Birth date and sex are set only when the member identification block is present,
            // otherwise both stay null. In that block, only a sex code of exactly M after trimming
            // gives "männlich"; null, blank or any other code gives "weiblich".
            if (this.DsbeData.IstBausteinMitgliedsIdentVorhanden)
            {
                // A missing birth date leaves Geburtsdatum null even when the block exists.
                if (this.DsbeData.DbmiBlock.Geburtsdatum != null)
                {
                    // Geburtstdatum
                    this.Geburtsdatum = this.DsbeData.DbmiBlock.Geburtsdatum.Value.ToString("dd.MM.yyyy", Utils.CultureDE);
                }

                // Geschlecht
                this.Geschlecht = (this.DsbeData.DbmiBlock.Geschlecht ?? string.Empty).Trim() == "M" ? "männlich" : "weiblich";
            }

            // SV-Tage im Arbeitsmonat
            this.SvTage = (this.DsbeData.SvTage * (string.IsNullOrWhiteSpace(this.DsbeData.VorzeichenSvTage) || this.DsbeData.VorzeichenSvTage == "+" ? 1 : -1)).ToString(Utils.CultureDE);

            // Summen
            this.LaufendesEntgeltImArbeitsMonat = this.GetFormatedCurrency(this.DsbeData.VorzeichenLaufendesEntgelt, this.DsbeData.LaufendesEntgelt);
            // Each sum goes through GetFormatedCurrency with its own sign field. SvTage above uses
            // the same sign rule, so 30 days with sign "-" become -30.
            this.EinmalzahlungImArbeitsMonat = this.GetFormatedCurrency(this.DsbeData.VorzeichenEinmalEntgelt, this.DsbeData.EinmalEntgelt);
            this.BemessGrundlgeImArbeitsMonat = this.GetFormatedCurrency(this.DsbeData.VorzeichenBemessungEinmalEntgelt, this.DsbeData.BemessungEinmalEntgelt);
            this.PflichtBeitrgImArbeitsMonat = this.GetFormatedCurrency(this.DsbeData.VorzeichenPflichtbeitrag, this.DsbeData.Pflichtbeitrag);
            // Without a DBHB block the higher-insurance amount is still filled, as a formatted
            // zero, so it is not null whenever data exists.
            if (this.DsbeData.DbhbBlock == null)
            {
                this.HoeherVsBeitragImArbeitsMonat = this.GetFormatedCurrency("+", 0);
            }
            else
            {
                // A null Hoeherversicherung inside the block is also treated as zero.
                this.HoeherVsBeitragImArbeitsMonat = this.GetFormatedCurrency(this.DsbeData.DbhbBlock.VorzeichenHoeherversicherung, this.DsbeData.DbhbBlock.Hoeherversicherung ?? 0);
            }
        }

        /// <summary>
        /// Formatierte Währung zurückgeben.
        /// </summary>
        /// <param name="sign">Vorzeichen</param>
        /// <param name="value">Wert</param>
        /// <returns>Formatieter Wert für Ausgabe</returns>
        private string GetFormatedCurrency(string sign, int value)
        {
            // A null, blank or "+" sign counts as positive; any other sign negates the value, not
            // only "-".
            var sgn = string.IsNullOrWhiteSpace(sign) || sign == "+" ? decimal.One : decimal.MinusOne;
            // The integer is divided by 100, so it holds hundredths: 12345 with sign "-" becomes
            // -123.45 before formatting with the "N" pattern.
            var val = Convert.ToDecimal(value) / 100 * sgn;
            return val.ToString("N", Utils.CultureDE);
        }

        /// <summary>
        /// Gibt den Arbeitsmonat zurück.
        /// </summary>
        public string Abrechnungsmonat { get; private set; }

        /// <summary>
        /// Gibt den Meldedatum zurück.
        /// </summary>
        public string Meldungsmonat { get; private set; }

        /// <summary>
        /// Ist die Meldung eine Korrektur?.
        /// </summary>
        public bool IstKorrektur { get; private set; }
        

        /// <summary>
        /// The employer getters read the wrapper on each call and return null when IsData is false.
        /// </summary>
        public string BetriebsNrEmpfaenger { get { return this.IsData ? this.DsbeData.BetriebsNrEmpfaenger : null; } }

        public string BetriebsNrVerursacher { get { return this.IsData ? this.DsbeData.BetriebsnummerVerursacher : null; } }

        public string ArbeitgeberName { get { return this.IsData ? this.DsbeData.Name1Arbeitgeber : null; } }

        public string ArbeitgeberName2 { get { return this.IsData ? this.DsbeData.Name2Arbeitgeber : null; } }

        public string ArbeitgeberName3 { get { return this.IsData ? this.DsbeData.Name3Arbeitgeber : null; } }

        /// <summary>
        /// Street and house number are joined with one space and then trimmed, so a missing part
        /// leaves no stray space and two missing parts give an empty string.
        /// </summary>
        public string StrasseHnr { get { return this.IsData ? string.Format("{0} {1}", this.DsbeData.StrasseDesBetriebes, this.DsbeData.HausnummerDesBetriebes).Trim() : null; } }

        /// <summary>
        /// Postal code and town are combined the same way as street and house number.
        /// </summary>
        public string PlzOrt { get { return this.IsData ? string.Format("{0} {1}", this.DsbeData.PostleitzahlDesBetriebes, this.DsbeData.OrtDesBetriebes).Trim() : null; } }

        /// <summary>
        /// Gibt die Personalnummer zurück.
        /// </summary>
        public string Personalnummer { get { return this.IsData && this.DsbeData.IstBausteinMitgliedsIdentVorhanden ? this.DsbeData.DbmiBlock.KennungArbeitnehmer : null; } }

        /// <summary>
        /// The member number needs only IsData, not the member identification block.
        /// </summary>
        public string MitgliedsNrVersicherten { get { return this.IsData ? this.DsbeData.MitgliedsnummerVersicherter : null; } }

        /// <summary>
        /// Gibt den Familiennamen zurück.
        /// </summary>
        public string Familienname { get { return this.IsData && this.DsbeData.IstBausteinMitgliedsIdentVorhanden ? this.DsbeData.DbmiBlock.Familienname : null; } }

        /// <summary>
        /// Gibt den Vornamen zurück.
        /// </summary>
        public string Vorname { get { return this.IsData && this.DsbeData.IstBausteinMitgliedsIdentVorhanden ? this.DsbeData.DbmiBlock.Vorname : null; } }

        /// <summary>
        /// These name parts, like Familienname and Vorname, require both IsData and the member
        /// identification block.
        /// </summary>
        public string Vorsatzwort { get { return this.IsData && this.DsbeData.IstBausteinMitgliedsIdentVorhanden ? this.DsbeData.DbmiBlock.Vorsatzwort : null; } }

        public string Namenszusatz { get { return this.IsData && this.DsbeData.IstBausteinMitgliedsIdentVorhanden ? this.DsbeData.DbmiBlock.Namenszusatz : null; } }

        public string Titel { get { return this.IsData && this.DsbeData.IstBausteinMitgliedsIdentVorhanden ? this.DsbeData.DbmiBlock.Titel : null; } }

        /// <summary>
        /// Gibt das Geburtsdatum zurück.
        /// </summary>
        public string Geburtsdatum { get; private set; }

        /// <summary>
        /// Gibt das Geschlecht zurück.
        /// </summary>
        public string Geschlecht { get; private set; }

        /// <summary>
        /// Gibt die SV-Tage im Arbeitsmonat zurück.
        /// </summary>
        public string SvTage { get; private set; }

        public string LaufendesEntgeltImArbeitsMonat { get; private set; }

        public string EinmalzahlungImArbeitsMonat { get; private set; }

        public string BemessGrundlgeImArbeitsMonat { get; private set; }

        /// <summary>
        /// Unlike the getters above, this one and the version and creation getters below read the
        /// wrapper without checking IsData.
        /// </summary>
        public int KennzeichenBeitragsZahler { get { return this.DsbeData.KennzeichenBeitragzahlung; } }

        public string PflichtBeitrgImArbeitsMonat { get; private set; }

        public string HoeherVsBeitragImArbeitsMonat { get; private set; }

        /// <summary>
        /// Gibt den Kassenentgelt Kz. (KE) zurück.
        /// </summary>
        public string KE { get; private set; }

        /// <summary>
        /// Gibt die Verfahrenskennung zurück.
        /// </summary>
        public string Verfahren { get { return this.DsbeData.Verfahren; } }

        /// <summary>
        /// Gibt die Versionsnummer zurück.
        /// </summary>
        public int? Versionsnummer { get { return this.DsbeData.Version; } }

        /// <summary>
        /// Gibt die Nebenversionsnummer zurück.
        /// </summary>
        public int? Nebenversionsnummer { get { return this.DsbeData.NebenVersion; } }

        /// <summary>
        /// Gibt die Versionsnummer der Kernprüfung zurück.
        /// </summary>
        public int? VersionsnummerKernpruefung { get { return this.DsbeData.VersionsNrKernPruefung; } }

        /// <summary>
        /// Gibt das Erstellungsdatum zurück.
        /// </summary>
        public DateTime? DatumErstellung { get { return this.DsbeData.DatumErstellung; } }
    }
}
