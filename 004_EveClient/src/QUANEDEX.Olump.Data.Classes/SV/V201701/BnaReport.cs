/*
 * Turns one BW0211 contribution statement into display data for a BNA report. The constructor
 * wraps the message in a Bw02V11 record and resolves the company or client number through the
 * session. SetBlocks then builds the employer address and formats every contribution amount from
 * cents with its sign field. Last, the recipient address is loaded from the active health-insurer
 * table by the recipient company number. Flags such as IstWest and IstMinijobZentrale and the
 * identifier properties read the wrapped record on each access.
 */
using System;
using System.Linq;
using System.Text;
using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;
using Eve;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos.BNA;
using static QUANEDEX.Olump.Data.Classes.Record.Bw02V11;
using static System.String;

namespace QUANEDEX.Olump.Data.Classes.SV.V201701
{
	public class BnaReport : IReport
	{
		private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! Beitragsnachweis nicht plausibel!";

		/// <summary>
		/// Parsed form of the incoming message; SetBlocks, the address builders and the
		/// pass-through properties read from it.
		/// </summary>
		private Bw02V11 BwData { get; set; }

		private CompanyClientNumber CompanyClientNumber { get; set; }

		public BnaReport(ISession session, BW0211 message)
		{
			BwData = new Bw02V11(message);
			// Unlike BEA, the lookup here is keyed by DSID and ABRECHN2 together with the BNA
			// procedure code.
			CompanyClientNumber = Utils.GetCompanyClientNumber(session, message.DSID, message.ABRECHN2, VerfahrensKuerzel);
			IsClientNumber = CompanyClientNumber.IsClientNumber;
			ClientNumber = IsClientNumber ? CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) : null;
			SetBlocks();
			// Runs after the record is set because the query filters on BetriebsNrEmpfaenger,
			// which reads BwData.
			EmpfaengerAdresse = GetEmpfaengerAdresse(session);
		}

		public bool IsDsme => false;

		public Quanedex.Entities.EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => Quanedex.Entities.EveMeldeDatenVerfahrensKuerzel.BNA;

		private void SetBlocks()
		{
			// Leaves every formatted amount and the employer address null when there is no record.
			if (BwData == null) return;
			ArbeitgeberAdresse = GetEmployerAddress();
			BeitragKv1000 = SetCurrencFormat(BwData.VorzeichenBeitragKv1000, BwData.BeitragKv1000);
			BeitragKv3000 = SetCurrencFormat(BwData.VorzeichenBeitragKv3000, BwData.BeitragKv3000);
			PauschalbeitragKv6000 = SetCurrencFormat(BwData.VorzeichenPauschalBeitragKv6000, BwData.PauschalbeitragKv6000);
			ZusatzbeitragPflichtbeitraege = SetCurrencFormat(BwData.VorzeichenZusatzbeitrag, BwData.Zusatzbeitrag);
			BeitragRv0100 = SetCurrencFormat(BwData.VorzeichenBeitragRv0100, BwData.BeitragRv0100);
			BeitragRv0300 = SetCurrencFormat(BwData.VorzeichenBeitragRv0300, BwData.BeitragRv0300);
			PauschalbeitragRv0500 = SetCurrencFormat(BwData.VorzeichenPauschalbeitragRv0500, BwData.PauschalbeitragRv0500);
			BeitragAv0010 = SetCurrencFormat(BwData.VorzeichenBeitragAv0010, BwData.BeitragAv0010);
			BeitragAv0020 = SetCurrencFormat(BwData.VorzeichenBeitragAv0020, BwData.BeitragAv0020);
			UmlageIg0050 = SetCurrencFormat(BwData.VorzeichenUmlageIg0050, BwData.UmlageIg0050);
			BeitragPv = SetCurrencFormat(BwData.VorzeichenBeitragPv, BwData.BeitragPv);
			UmlageKaU1 = SetCurrencFormat(BwData.VorzeichenUmlageKaU1, BwData.UmlageKaU1);
			UmlageMaU2 = SetCurrencFormat(BwData.VorzeichenUmlageMaU2, BwData.UmlageMaU2);
			PauschsteuerGeringfgBeschaeftigter = SetCurrencFormat(BwData.VorzeichenPauschsteuerGeringfgBeschaeftigter, BwData.PauschsteuerGeringfgBeschaeftigter);
			Zwischensumme = SetCurrencFormat(BwData.VorzeichenZwischensumme, BwData.Zwischensumme);
			BeitragFreiwilligKv = SetCurrencFormat(BwData.VorzeichenBeitragFreiwilligKv, BwData.BeitragFreiwilligKv);
			ZusatzbeitragKVFreiwillig = SetCurrencFormat(BwData.VorzeichenZusatzbeitragKvFrei, BwData.ZusatzbeitragKvFrei);
			BeitragFreiwilligPv = SetCurrencFormat(BwData.VorzeichenBeitragFreiwilligPv, BwData.BeitragFreiwilligPv);
			ErstattungArbeitgeberAufwendungenKm = SetCurrencFormat(BwData.VorzeichenErstattungArbeitgeberAufwendungenKm, BwData.ErstattungArbeitgeberAufwendungenKm);
			Summe = SetCurrencFormat(BwData.VorzeichenSumme, BwData.Summe);
		}
		/// <summary>
		/// Converts cents to a signed amount, for example 5000 becomes 50.00 before "N" formatting
		/// with Utils.CultureDE.
		/// </summary>
		private string SetCurrencFormat(string sign, int value)
		{
			// Only a trimmed "+" gives a positive amount; null, blank or any other sign negates
			// it, which differs from BeaReport where blank counts as positive.
			var currency = (sign ?? string.Empty).Trim() == "+" ? decimal.One : decimal.MinusOne;
			return (Convert.ToDecimal(value) / 100 * currency).ToString("N", Utils.CultureDE);
		}
		/// <summary>
		/// Builds a multi-line address with one line per non-empty part, each ending in a line
		/// break; an all-empty employer yields an empty string.
		/// </summary>
		private string GetEmployerAddress()
		{
			var returnValue = new StringBuilder();
			string line = string.Empty;
			line = BwData.Name1Arbeitgeber;
			if (!IsNullOrEmpty(line))
			{
				returnValue.AppendLine(line);
			}

			line = BwData.Name2Arbeitgeber;
			if (!IsNullOrEmpty(line))
			{
				returnValue.AppendLine(line);
			}

			line = BwData.StraßePostfachArbeitgeber;
			if (!IsNullOrEmpty(line))
			{
				returnValue.AppendLine(line);
			}

			// Postcode and city share one line; if both are empty the trimmed result is empty and
			// the line is skipped.
			line = $"{BwData.PostleitzahlArbeitgeber} {BwData.OrtArbeitgeber}".Trim();
			if (!IsNullOrEmpty(line))
			{
				returnValue.AppendLine(line);
			}

			return returnValue.ToString();
		}

		public bool IsClientNumber { get; private set; }
		public string ClientNumber { get; private set; }
		public string Kennung => BwData.Kennung;
		/// <summary>
		/// Compares the jurisdiction code case-insensitively, so "w" also counts.
		/// </summary>
		public bool IstWest => BwData != null && BwData.KennzeichenRechtskreis.Equals("W", StringComparison.OrdinalIgnoreCase);
		/// <summary>
		/// True only when KennzeichenArt is exactly 1.
		/// </summary>
		public bool IstPermanent => BwData != null && BwData.KennzeichenArt == 1;
		/// <summary>
		/// True only for the one recipient company number compared here.
		/// </summary>
		public bool IstMinijobZentrale => BwData != null && BwData.BetriebsNrEmpfaenger == "98000006";
		public string ArbeitgeberAdresse { get; private set; }
		/// <summary>
		/// These identifiers fall back to an empty string, not null, when there is no record.
		/// </summary>
		public string BetriebsNrArbeitgeber => BwData == null ? string.Empty : BwData.BetriebsnummerArbeitgeber;
		public string SteuernummerArbeitgeber => BwData == null ? string.Empty : BwData.SteuernummerArbeitgeber;
		public string BetriebsNrEmpfaenger => BwData == null ? string.Empty : BwData.BetriebsNrEmpfaenger;
		public DateTime? BeginnNachweisZeitraum => BwData == null ? (DateTime?) null : BwData.BeginnNachweisZeitraum;
		public DateTime? EndeNachweisZeitraum => BwData == null ? (DateTime?) null : BwData.EndeNachweisZeitraum;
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
		public string EmpfaengerAdresse { get; private set; }

		private string GetEmpfaengerAdresse(ISession session)
		{
			// Loads all active insurers whose company number matches the recipient.
			var krankenkasse = session.Query<Quanedex.Entities.Krankenkasse>().Where(x => x.Betriebsnummer == BetriebsNrEmpfaenger && x.IstAktiv).ToList();
			// The address is built only for exactly one match; none or several matches give an
			// empty string.
			if (krankenkasse != null && krankenkasse.Count() == 1)
			{
				var returnValue = new StringBuilder();
				string line = string.Empty;
				line = krankenkasse[0].Name1;
				if (!string.IsNullOrEmpty(line))
				{
					returnValue.AppendLine(line);
				}

				line = krankenkasse[0].Name2;
				if (!string.IsNullOrEmpty(line))
				{
					returnValue.AppendLine(line);
				}

				line = krankenkasse[0].Strasse;
				if (!string.IsNullOrEmpty(line))
				{
					returnValue.AppendLine(line);
				}

				// Postcode and city are joined the same way as in GetEmployerAddress.
				line = $"{krankenkasse[0].PLZ} {krankenkasse[0].Ort}".Trim();
				if (!string.IsNullOrEmpty(line))
				{
					returnValue.AppendLine(line);
				}

				return returnValue.ToString();
			}
			return "";
		}

		public System.Collections.Generic.IReadOnlyCollection<Dbfe> DbfeBlocks { get; private set; }
	}
}
