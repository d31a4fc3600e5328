/*
 * Turns one parsed message record into display-ready report values. The constructor wraps the
 * message in Bw02V12 and resolves the company or client number through the session. It then fills
 * each formatted amount and the employer address from the wrapped record, and finally looks up the
 * recipient address in the database. Amounts arrive as integer hundredths with a separate sign
 * field and are exposed as formatted strings. Flags, identifiers and dates are read from the
 * wrapped record on each access, and most fall back to an empty string, null or false when no
 * record is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.BNA;

namespace QUANEDEX.Olump.Data.Classes.SV.V201801
{
	public class BnaReport : IReport
	{
		private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! Beitragsnachweis nicht plausibel!";

		private Bw02V12 BwData { get; set; }

		private CompanyClientNumber CompanyClientNumber { get; set; }

		/// <summary>
		/// The order of steps matters here. BwData must be set before SetBlocks runs, and before
		/// GetEmpfaengerAdresse, which reads BetriebsNrEmpfaenger from it. The client-number lookup
		/// uses the message's DSID and ABRECHN2 fields together with the fixed BNA procedure code.
		/// </summary>
		public BnaReport(ISession session, BW0212 message)
		{
			this.BwData = new Bw02V12(message);

			this.CompanyClientNumber = Utils.GetCompanyClientNumber(session, message.DSID, message.ABRECHN2,
				this.VerfahrensKuerzel);

			this.IsClientNumber = this.CompanyClientNumber.IsClientNumber;
			// ClientNumber.Value is read only when IsClientNumber is true; otherwise ClientNumber
			// stays null.
			this.ClientNumber = this.IsClientNumber
				? this.CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE)
				: null;

			this.SetBlocks();

			this.EmpfaengerAdresse = this.GetEmpfaengerAdresse(session);
		}

		public bool IsDsme => false;

		public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => EveMeldeDatenVerfahrensKuerzel.BNA;

		/// <summary>
		/// Copies each amount from the wrapped record into its formatted property. Without a
		/// record, all of them, and ArbeitgeberAdresse, keep their default null.
		/// </summary>
		private void SetBlocks()
		{
			if (this.BwData == null)
				return;

			this.ArbeitgeberAdresse = this.GetEmployerAddress();

			this.BeitragKv1000 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragKv1000, this.BwData.BeitragKv1000);
			this.BeitragKv3000 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragKv3000, this.BwData.BeitragKv3000);

			this.PauschalbeitragKv6000 = this.SetCurrencFormat(this.BwData.VorzeichenPauschalBeitragKv6000,
				this.BwData.PauschalbeitragKv6000);

			this.ZusatzbeitragPflichtbeitraege = this.SetCurrencFormat(this.BwData.VorzeichenZusatzbeitrag,
				this.BwData.Zusatzbeitrag);

			this.BeitragRv0100 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragRv0100, this.BwData.BeitragRv0100);
			this.BeitragRv0300 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragRv0300, this.BwData.BeitragRv0300);

			this.PauschalbeitragRv0500 = this.SetCurrencFormat(this.BwData.VorzeichenPauschalbeitragRv0500,
				this.BwData.PauschalbeitragRv0500);

			this.BeitragAv0010 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragAv0010, this.BwData.BeitragAv0010);
			this.BeitragAv0020 = this.SetCurrencFormat(this.BwData.VorzeichenBeitragAv0020, this.BwData.BeitragAv0020);

			this.UmlageIg0050 = this.SetCurrencFormat(this.BwData.VorzeichenUmlageIg0050, this.BwData.UmlageIg0050);

			this.BeitragPv = this.SetCurrencFormat(this.BwData.VorzeichenBeitragPv, this.BwData.BeitragPv);

			this.UmlageKaU1 = this.SetCurrencFormat(this.BwData.VorzeichenUmlageKaU1, this.BwData.UmlageKaU1);
			this.UmlageMaU2 = this.SetCurrencFormat(this.BwData.VorzeichenUmlageMaU2, this.BwData.UmlageMaU2);

			this.PauschsteuerGeringfgBeschaeftigter = this.SetCurrencFormat(
				this.BwData.VorzeichenPauschsteuerGeringfgBeschaeftigter,
				this.BwData.PauschsteuerGeringfgBeschaeftigter);

			this.Zwischensumme = this.SetCurrencFormat(this.BwData.VorzeichenZwischensumme, this.BwData.Zwischensumme);

			this.BeitragFreiwilligKv = this.SetCurrencFormat(this.BwData.VorzeichenBeitragFreiwilligKv,
				this.BwData.BeitragFreiwilligKv);

			this.ZusatzbeitragKVFreiwillig = this.SetCurrencFormat(this.BwData.VorzeichenZusatzbeitragKvFrei,
				this.BwData.ZusatzbeitragKvFrei);

			this.BeitragFreiwilligPv = this.SetCurrencFormat(this.BwData.VorzeichenBeitragFreiwilligPv,
				this.BwData.BeitragFreiwilligPv);

			this.ErstattungArbeitgeberAufwendungenKm =
				this.SetCurrencFormat(this.BwData.VorzeichenErstattungArbeitgeberAufwendungenKm,
					this.BwData.ErstattungArbeitgeberAufwendungenKm);

			// This flag is copied as the raw integer and is not passed through the amount
			// formatting.
			this.KennzeichenFreistellungInsolvenz = this.BwData.KennzeichenFreistellungInsolvenz;

			this.Summe = this.SetCurrencFormat(this.BwData.VorzeichenSumme, this.BwData.Summe);
		}

		/// <summary>
		/// Only a sign that trims to "+" gives a positive result; "-", blank or null all negate the
		/// amount. For example, sign " + " with value 123456 gives 1234.56, and sign null with
		/// value 500 gives -5. The result is then formatted with the "N" pattern of
		/// Utils.CultureDE.
		/// </summary>
		private string SetCurrencFormat(string sign, int value)
		{
			var multi = (sign ?? string.Empty).Trim() == "+" ? 1m : -1m;

			return (Convert.ToDecimal(value) / 100 * multi).ToString("N", Utils.CultureDE);
		}

		/// <summary>
		/// Zusammenstellung der Arbeitgeber-Adresse.
		/// </summary>
		private string GetEmployerAddress()
		{
			// Appends one line per non-empty part, each ending in a line break, so a missing
			// second name or street leaves no blank line. If every part is empty, the result is an
			// empty string.
			var sb = new StringBuilder();
			var textValue = string.Empty;

			textValue = this.BwData.Name1Arbeitgeber;
			if (!string.IsNullOrEmpty(textValue))
				sb.AppendLine(textValue);

			textValue = this.BwData.Name2Arbeitgeber;
			if (!string.IsNullOrEmpty(textValue))
				sb.AppendLine(textValue);

			textValue = this.BwData.StraßePostfachArbeitgeber;
			if (!string.IsNullOrEmpty(textValue))
				sb.AppendLine(textValue);

			// Postcode and city share one line. Trimming removes the joining space when either of
			// them is empty, so this line is skipped only when both are empty.
			textValue =
				$"{this.BwData.PostleitzahlArbeitgeber} {this.BwData.OrtArbeitgeber}".Trim();
			if (!string.IsNullOrEmpty(textValue))
				sb.AppendLine(textValue);

			return sb.ToString();
		}

		public bool IsClientNumber { get; private set; }

		public string ClientNumber { get; private set; }

		public string Kennung => this.BwData.Kennung;

		/// <summary>
		/// The comparison ignores case, so "w" also counts; the result is false when there is no
		/// record.
		/// </summary>
		public bool IstWest => this.BwData != null
		                       && this.BwData.KennzeichenRechtskreis.Equals("W", StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// Only the value 1 of KennzeichenArt counts; any other value, or a missing record, gives
		/// false.
		/// </summary>
		public bool IstPermanent => this.BwData != null && this.BwData.KennzeichenArt == 1;

		/// <summary>
		/// This is an exact ordinal string comparison against one fixed recipient number.
		/// </summary>
		public bool IstMinijobZentrale => this.BwData != null && this.BwData.BetriebsNrEmpfaenger == "98000006";

		public string ArbeitgeberAdresse { get; private set; }

		/// <summary>
		/// These identifiers return an empty string rather than null when there is no record.
		/// </summary>
		public string BetriebsNrArbeitgeber => this.BwData == null ? string.Empty : this.BwData.BetriebsnummerArbeitgeber;

		public string SteuernummerArbeitgeber =>
			this.BwData == null ? string.Empty : this.BwData.SteuernummerArbeitgeber;

		public string BetriebsNrEmpfaenger => this.BwData == null ? string.Empty : this.BwData.BetriebsNrEmpfaenger;

		/// <summary>
		/// Both period dates are null when there is no record.
		/// </summary>
		public DateTime? BeginnNachweisZeitraum =>
			this.BwData == null ? (DateTime?)null : this.BwData.BeginnNachweisZeitraum;

		public DateTime? EndeNachweisZeitraum =>
			this.BwData == null ? (DateTime?)null : this.BwData.EndeNachweisZeitraum;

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

		public int KennzeichenFreistellungInsolvenz { get; private set; }

		public string EmpfaengerAdresse { get; private set; }

		private string GetEmpfaengerAdresse(ISession session)
		{
			// Queries only active Krankenkasse rows whose Betriebsnummer equals the recipient
			// number from the record.
			var liste = session.Query<Krankenkasse>()
				.Where(x => x.Betriebsnummer == this.BetriebsNrEmpfaenger && x.IstAktiv).ToList();
			// An address is built only when exactly one row matches; no match or several matches
			// both return an empty string.
			if (liste != null && liste.Count() == 1)
			{
				var sb = new StringBuilder();
				var textValue = string.Empty;

				textValue = liste[0].Name1;
				if (!string.IsNullOrEmpty(textValue))
					sb.AppendLine(textValue);

				textValue = liste[0].Name2;
				if (!string.IsNullOrEmpty(textValue))
					sb.AppendLine(textValue);

				textValue = liste[0].Strasse;
				if (!string.IsNullOrEmpty(textValue))
					sb.AppendLine(textValue);

				// Postcode and city are joined and trimmed the same way as in the employer
				// address.
				textValue = $"{liste[0].PLZ} {liste[0].Ort}".Trim();
				if (!string.IsNullOrEmpty(textValue))
					sb.AppendLine(textValue);

				return sb.ToString();
			}

			return "";
		}

		public IReadOnlyCollection<Dbfe> DbfeBlocks { get; private set; }
	}
}
