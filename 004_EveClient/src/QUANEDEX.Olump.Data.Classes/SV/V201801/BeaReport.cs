/*
 * Turns one DSBE03 contribution record into display strings for a report. The constructor wraps
 * the record in Dsbe03 and resolves the company client number through Utils for the BEA procedure.
 * SetBlocks then formats the dates, days and amounts, and GetNameEmpfaenger looks up the recipient
 * name in the NHibernate session. Most values are computed once and stored behind private setters.
 * The other properties read through to the wrapped record and return null while IsData is false.
 * SetBlocks must run before GetNameEmpfaenger, because the recipient lookup filters on
 * BetriebsNrEmpfaenger, which stays null until IsData is true.
 */
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes.Record;
using Eve.MeldeDaten;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUANEDEX.Olump.Data.Classes.SV.V201801
{
	public class BeaReport : IReport
	{
		/// <summary>
		/// Message text passed to CreateMessageException when the record cannot be wrapped.
		/// </summary>
		private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! Beitragserhebung nicht plausibel!";

		public BeaReport(ISession session, DSBE03 message)
		{
			DsbeData = new Dsbe03(message);

			if (DsbeData == null)
			{
				throw new CreateMessageException(ErrorInvalidMessage, new List<IDatensatz>() {message}, null);
			}

			KE = message.KE;

			// Resolved from the record id and MNRBV, and scoped to the BEA procedure code.
			CompanyClientNumber = Utils.GetCompanyClientNumber(
				session,
				message.DSID,
				message.MNRBV,
				VerfahrensKuerzel);

			IsClientNumber = CompanyClientNumber.IsClientNumber;
			// Formatted with Utils.CultureDE and left null when the lookup does not mark a client
			// number.
			ClientNumber = IsClientNumber ? CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) : null;
			SetBlocks();
			NameEmpfaenger = GetNameEmpfaenger(session);
		}

		/// <summary>
		/// Constant false, because a BEA report never carries DSME data, unlike DsbdDsmeReport.
		/// </summary>
		public bool IsDsme => false;

		public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => EveMeldeDatenVerfahrensKuerzel.BEA;

		private Dsbe03 DsbeData { get; set; }

		private CompanyClientNumber CompanyClientNumber { get; set; }
		/// <summary>
		/// Set by SetBlocks, and the read-through properties below return null while it is false.
		/// </summary>
		private bool IsData { get; set; }

		/// <summary>
		/// Fills the formatted string properties from DsbeData, and returns early with all of them
		/// left null when there is no data.
		/// </summary>
		private void SetBlocks()
		{
			IsData = DsbeData != null;

			if (!IsData)
			{
				return;
			}

			var date = DsbeData.Abrechnungsmonat;
			Abrechnungsmonat = date.ToString("MM.yyyy", Utils.CultureDE);

			date = DsbeData.Verarbeitungsmonat;
			Meldungsmonat = date.ToString("MM.yyyy", Utils.CultureDE);

			// Only a Meldevorgang of K after trimming marks a correction, and null is treated as
			// empty.
			IstKorrektur = (DsbeData.Meldevorgang ?? string.Empty).Trim() == "K";

			// Birth date and sex come only from the optional DBMI block, so without that block
			// both stay null.
			if (DsbeData.IstBausteinMitgliedsIdentVorhanden)
			{
				if (DsbeData.DbmiBlock.Geburtsdatum.HasValue)
				{
					date = DsbeData.DbmiBlock.Geburtsdatum.Value;
					Geburtsdatum = date.ToString("dd.MM.yyyy", Utils.CultureDE);
				}

				// Any value other than M after trimming, including null or empty, yields weiblich.
				Geschlecht = (DsbeData.DbmiBlock.Geschlecht ?? string.Empty).Trim() == "M" ? "männlich" : "weiblich";
			}

			// A blank or + sign keeps the day count positive and any other sign negates it. For
			// example, 30 days with sign - become -30.
			var tmp = DsbeData.SvTage * (string.IsNullOrWhiteSpace(DsbeData.VorzeichenSvTage) ||
										 DsbeData.VorzeichenSvTage == "+"
				? 1
				: -1);

			SvTage = tmp.ToString(Utils.CultureDE);

			LaufendesEntgeltImArbeitsMonat = GetFormatedCurrency(
				DsbeData.VorzeichenLaufendesEntgelt,
				DsbeData.LaufendesEntgelt);
			EinmalzahlungImArbeitsMonat = GetFormatedCurrency(
				DsbeData.VorzeichenEinmalEntgelt,
				DsbeData.EinmalEntgelt);
			BemessGrundlgeImArbeitsMonat = GetFormatedCurrency(
				DsbeData.VorzeichenBemessungEinmalEntgelt,
				DsbeData.BemessungEinmalEntgelt);
			PflichtBeitrgImArbeitsMonat = GetFormatedCurrency(
				DsbeData.VorzeichenPflichtbeitrag,
				DsbeData.Pflichtbeitrag);

			// Without a DBHB block the higher-insurance amount is shown as a positive zero.
			if (DsbeData.DbhbBlock == null)
			{
				HoeherVsBeitragImArbeitsMonat = GetFormatedCurrency("+", 0);
			}
			else
			{
				HoeherVsBeitragImArbeitsMonat = GetFormatedCurrency(
					DsbeData.DbhbBlock.VorzeichenHoeherversicherung,
					DsbeData.DbhbBlock.Hoeherversicherung ?? 0);
			}
		}

		/// <summary>
		/// Treats value as hundredths and applies the sign: blank or + means positive, any other
		/// sign means negative. For example, sign - and 123456 give -1234.56, which is then
		/// rendered with format N under Utils.CultureDE.
		/// </summary>
		private string GetFormatedCurrency(string sign, int value)
		{
			var sValue = string.IsNullOrWhiteSpace(sign) || sign == "+" ? 1M : -1M;
			return (Convert.ToDecimal(value) / 100M * sValue).ToString("N", Utils.CultureDE);
		}

		public bool IsClientNumber { get; private set; }
		public string ClientNumber { get; private set; }

		public string Abrechnungsmonat { get; private set; }
		public string Meldungsmonat { get; private set; }
		public bool IstKorrektur { get; private set; }

		public string BetriebsNrEmpfaenger => IsData ? DsbeData.EmpfaengerNr : null;
		public string BetriebsNrVerursacher => IsData ? DsbeData.BetriebsnummerVerursacher : null;
		public string ArbeitgeberName => IsData ? DsbeData.Name1Arbeitgeber : null;
		public string ArbeitgeberName2 => IsData ? DsbeData.Name2Arbeitgeber : null;
		public string ArbeitgeberName3 => IsData ? DsbeData.Name3Arbeitgeber : null;
		/// <summary>
		/// Street and house number are joined by a space and trimmed, so a missing part leaves no
		/// stray blank.
		/// </summary>
		public string StrasseHnr => IsData ? $"{DsbeData.StrasseDesBetriebes} {DsbeData.HausnummerDesBetriebes}".Trim() : null;
		public string PlzOrt => IsData ? $"{DsbeData.PostleitzahlDesBetriebes} {DsbeData.OrtDesBetriebes}".Trim() : null;
		public string Personalnummer => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.KennungArbeitnehmer : null;
		public string MitgliedsNrVersicherten => IsData ? DsbeData.MitgliedsnummerVersicherter : null;
		public string Familienname => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Familienname : null;
		public string Vorname => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Vorname : null;
		public string Vorsatzwort => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Vorsatzwort : null;
		public string Namenszusatz => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Namenszusatz : null;
		public string Titel => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Titel : null;
		public string Geburtsdatum { get; private set; }
		public string Geschlecht { get; private set; }
		public string SvTage { get; private set; }
		public string LaufendesEntgeltImArbeitsMonat { get; private set; }
		public string EinmalzahlungImArbeitsMonat { get; private set; }
		public string BemessGrundlgeImArbeitsMonat { get; private set; }
		public int KennzeichenBeitragsZahler => DsbeData.KennzeichenBeitragzahlung;
		public string PflichtBeitrgImArbeitsMonat { get; private set; }
		public string HoeherVsBeitragImArbeitsMonat { get; private set; }
		public string NameEmpfaenger { get; private set; }

		/// <summary>
		/// Looks up the Rentenversicherungskasse whose Betriebsnummer matches the recipient number.
		/// Only exactly one match yields a name, made of Name1 and Name2 joined by a space. No
		/// match or several matches give an empty string.
		/// </summary>
		private string GetNameEmpfaenger(ISession session)
		{
			var krankekassen =
				session.Query<Rentenversicherungskasse>()
					.Where(x => x.Betriebsnummer == BetriebsNrEmpfaenger)
					.ToList();

			if (krankekassen != null && krankekassen.Count() == 1)
			{
				return krankekassen[0].Name1 + " " + krankekassen[0].Name2;
			}

			return "";
		}

		// Stammdaten
		public string KE { get; private set; }
		/// <summary>
		/// Header values are passed straight through from the wrapped record.
		/// </summary>
		public string Verfahren => DsbeData.Verfahren;
		public int? Versionsnummer => DsbeData.Version;
		public int? VersionsnummerKernpruefung => DsbeData.VersionsNrKernPruefung;
		public DateTime? DatumErstellung => DsbeData.DatumErstellung;
	}
}
