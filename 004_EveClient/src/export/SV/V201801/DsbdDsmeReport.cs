/*
 * Wraps one incoming record, either a DSME04 or a DSBD02, behind a single report shape so export
 * code can read both kinds through one set of properties. The constructor builds the matching
 * typed wrapper, looks up the company client number with a session query chosen by record kind,
 * and then fills every block property. Shared fields forward to whichever wrapper is set. Fields
 * that exist for only one kind return null, an empty string or false for the other. IsDsme drives
 * every choice, so the wrapper must be assigned before anything else reads the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;
using NHibernate;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.SV.V201801
{
	/// <summary>
	/// After construction exactly one of DsmeData and DsbdData is non-null, because any other
	/// record type makes the constructor throw.
	/// </summary>
	public class DsbdDsmeReport : IReport
	{
		private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! DEUEV-Meldung nicht plausibel!";

		public DsbdDsmeReport(ISession session, IDatensatz message)
		{
			// KE and the DBFE blocks are taken from the interface before the type switch, so both
			// record kinds supply them; ToList copies the DBFE sequence as it is at this point.
			this.KE = message.KE;
			this.DbfeBlocks = message.DBFE.ToList();

			// The runtime type alone decides which wrapper is built and receives the session;
			// every later IsDsme check depends on which of the two properties this leaves set.
			switch (message)
			{
				case DSME04 dsme:
					this.DsmeData = new Dsme04(dsme as DSME04, session);
					break;
				case DSBD02 dsbd:
					this.DsbdData = new Dsbd02(dsbd as DSBD02, session);
					break;
				default:
					// Any other IDatensatz type is rejected with the offending record attached, so
					// no report object exists for it.
					throw new CreateMessageException(ErrorInvalidMessage, new List<IDatensatz> { message });
			}

			// A DSME record is looked up by its DatensatzId, VersicherungsNummer and the constant
			// VerfahrensKuerzel; a DSBD record uses a separate lookup keyed only by
			// BetriebsNrBetriebsstaette.
			if (this.IsDsme)
				this.CompanyClientNumber = Utils.GetCompanyClientNumber(session, this.DsmeData.DatensatzId,
					this.DsmeData.VersicherungsNummer, this.VerfahrensKuerzel);
			else
				this.CompanyClientNumber = Utils.GetCompanyClientNumberDsbd(session,
					this.DsbdData.BetriebsNrBetriebsstaette);

			// The null check comes first, so .Value below is reached only when a number exists.
			// Example: ClientNumber 4711 with IsClientNumber true gives "4711" formatted with
			// Utils.CultureDE; the same number with the flag false gives IsClientNumber false and
			// ClientNumber null.
			this.IsClientNumber = this.CompanyClientNumber.ClientNumber != null
			                      && this.CompanyClientNumber.IsClientNumber;
			this.ClientNumber = this.IsClientNumber
				? this.CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE)
				: null;

			// Must run last, because it reads IsDsme and the presence flags, which need the
			// wrapper assigned above.
			this.SetBlocks();
		}

		public bool IsDsme => this.DsmeData != null;

		/// <summary>
		/// Always DUA, whatever the record kind; the DSME client-number lookup is its only use in
		/// this file.
		/// </summary>
		public Quanedex.Entities.EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel =>
			Quanedex.Entities.EveMeldeDatenVerfahrensKuerzel.DUA;

		private Dsme04 DsmeData { get; set; }

		private Dsbd02 DsbdData { get; set; }

		private CompanyClientNumber CompanyClientNumber { get; set; }

		/// <summary>
		/// Every block property receives a non-null object: the real block when the record kind
		/// matches and its presence flag is set, otherwise a new instance built from null. Callers
		/// can therefore read any block without a null check. DBKA and DBTN come only from DSBD
		/// records; all other blocks come only from DSME records.
		/// </summary>
		private void SetBlocks()
		{
			this.DbkaBlock = !this.IsDsme && this.IstDbkaVorhanden ? this.DsbdData.DbkaBlock : new Dbka(null);
			this.DbtnBlock = !this.IsDsme && this.IstDbtnVorhanden ? this.DsbdData.DbtnBlock : new Dbtn(null);

			this.DbanBlock = this.IsDsme && this.IstDatenbausteinDbanVorhanden ? this.DsmeData.DbanBlock : new Dban(null);
			this.DbeuBlock = this.IsDsme && this.IstDatenbausteinDbeuVorhanden ? this.DsmeData.DbeuBlock : new Dbeu(null);
			this.DbgbBlock = this.IsDsme && this.IstDatenbausteinDbgbVorhanden ? this.DsmeData.DbgbBlock : new Dbgb(null);
			this.DbksBlock = this.IsDsme && this.IstDatenbausteinDbksVorhanden ? this.DsmeData.DbksBlock : new Dbks(null);
			this.DbkvBlock = this.IsDsme && this.IstDatenbausteinDbkvVorhanden ? this.DsmeData.DbkvBlock : new Dbkv03(null);
			this.DbmeBlock = this.IsDsme && this.IstDatenbausteinDbmeVorhanden ? this.DsmeData.DbmeBlock : new Dbme04(null);
			this.DbnaBlock = this.IsDsme && this.IstDatenbausteinDbnaVorhanden ? this.DsmeData.DbnaBlock : new Dbna(null);
			this.DbrgBlock = this.IsDsme && this.IstDatenbausteinDbrgVorhanden ? this.DsmeData.DbrgBlock : new Dbrg(null);
			this.DbsoBlock = this.IsDsme && this.IstDatenbausteinDbsoVorhanden ? this.DsmeData.DbsoBlock : new Dbso(null);
			this.DbsvBlock = this.IsDsme && this.IstDatenbausteinDbsvVorhanden ? this.DsmeData.DbsvBlock : new Dbsv(null);
			this.DbuvBlock = this.IsDsme && this.IstDatenbausteinDbuvVorhanden ? this.DsmeData.DbuvBlock : new Dbuv0301(null);
			this.DbvrBlock = this.IsDsme && this.IstDatenbausteinDbvrVorhanden ? this.DsmeData.DbvrBlock : new Dbvr(null);
		}

		public bool IsClientNumber { get; private set; }

		public string ClientNumber { get; private set; }

		public string KE { get; private set; }

		public Dbka DbkaBlock { get; private set; }

		public Dbtn DbtnBlock { get; private set; }

		public Dban DbanBlock { get; private set; }

		public Dbeu DbeuBlock { get; private set; }

		public Dbgb DbgbBlock { get; private set; }

		public Dbks DbksBlock { get; private set; }

		public Dbkv03 DbkvBlock { get; private set; }

		public Dbme04 DbmeBlock { get; private set; }

		public Dbna DbnaBlock { get; private set; }

		public Dbrg DbrgBlock { get; private set; }

		public Dbso DbsoBlock { get; private set; }

		public Dbsv DbsvBlock { get; private set; }

		public Dbuv0301 DbuvBlock { get; private set; }

		public Dbvr DbvrBlock { get; private set; }

		/// <summary>
		/// Filled in the constructor from message.DBFE for both record kinds.
		/// </summary>
		public IReadOnlyCollection<DBFE> DbfeBlocks { get; private set; }

		/// <summary>
		/// Shared fields forward to whichever wrapper is set, and some map to members with other
		/// names; for example, BetriebsNrAbsender reads AbsenderNr for DSME and BetriebsNrAbsender
		/// for DSBD.
		/// </summary>
		public string AktenzeichenVerursacher => this.IsDsme ? this.DsmeData.AktenzeichenVerursacher : this.DsbdData.AktenzeichenVerursacher;

		public string BetriebsNrAbsender => this.IsDsme ? this.DsmeData.AbsenderNr : this.DsbdData.BetriebsNrAbsender;

		public string BetriebsNrAbrechnungsStelle => this.IsDsme ? this.DsmeData.BetriebsNrAbrechnungsStelle : this.DsbdData.BetriebsNrAbrechnungsStelle;

		public string BetriebsNrEmpfaenger => this.IsDsme ? this.DsmeData.EmpfaengerNr : this.DsbdData.BetriebsNrEmpfaenger;

		public string BetriebsNrKrankenkasseVersorger => this.IsDsme ? this.DsmeData.BetriebsNrKrankenkasseBeschaeftigter : this.DsbdData.BetriebsNrVersorgEinrichtBeschaeft;

		public int Abgabegrund => this.IsDsme ? this.DsmeData.Abgabegrund : this.DsbdData.Abgabegrund;

		/// <summary>
		/// DSBD records give an empty string here rather than null.
		/// </summary>
		public string AbgabegrundBeschreibung => this.IsDsme ? this.DsmeData.AbgabegrundBeschreibung : string.Empty;

		public DateTime DatumErstellung => this.IsDsme ? this.DsmeData.DatumErstellung : this.DsbdData.DatumErstellung;

		public int FehlerAnzahl => this.IsDsme ? this.DsmeData.FehlerAnzahl : this.DsbdData.FehlerAnzahl;

		public FehlerKennzeichen FEKZ => this.IsDsme ? this.DsmeData.FehlerKennzeichen : this.DsbdData.FehlerKennzeichen;

		public int? Version => this.IsDsme ? this.DsmeData.Version : this.DsbdData.Version;

		public string Verfahren => this.IsDsme ? this.DsmeData.Verfahren : this.DsbdData.Verfahren;

		/// <summary>
		/// From here through DatensatzId, values come only from DSBD records and are null for DSME.
		/// </summary>
		public string BetriebsName1 => !this.IsDsme ? this.DsbdData.BetriebsName1 : null;

		public string BetriebsName2 => !this.IsDsme ? this.DsbdData.BetriebsName2 : null;

		public string BetriebsName3 => !this.IsDsme ? this.DsbdData.BetriebsName3 : null;

		public string Strasse => !this.IsDsme ? this.DsbdData.Strasse : null;

		public string Hausnummer => !this.IsDsme ? this.DsbdData.Hausnummer : null;

		public string Postleitzahl => !this.IsDsme ? this.DsbdData.Postleitzahl : null;

		public string Ort => !this.IsDsme ? this.DsbdData.Ort : null;

		public string Postfach => !this.IsDsme ? this.DsbdData.Postfach : null;

		public string PostleitzahlPostfach => !this.IsDsme ? this.DsbdData.PostleitzahlPostfach : null;

		public string RuhendKennzeichen => !this.IsDsme ? this.DsbdData.RuhendKennzeichen : null;

		public string AnsprechparterName => !this.IsDsme ? this.DsbdData.AnsprechparterName : null;

		public string AnsprechpartnerAnrede => !this.IsDsme ? this.DsbdData.AnsprechpartnerAnrede : null;

		public string AnsprechpartnerTelefon => !this.IsDsme ? this.DsbdData.AnsprechpartnerTelefon : null;

		[Obsolete]
		public string WirtschaftsunterklasseWZ2008 => !this.IsDsme ? this.DsbdData.WirtschaftsunterklasseWZ2008 : null;

		public string BetriebsNrMeldendeStelle => !this.IsDsme ? this.DsbdData.BetriebsNrMeldendeStelle : null;

		public string BetriebsNrBetriebsstaette => !this.IsDsme ? this.DsbdData.BetriebsNrBetriebsstaette : null;

		/// <summary>
		/// Null for DSME records, even though the DSME wrapper has its own DatensatzId, which only
		/// the constructor's lookup reads.
		/// </summary>
		public string DatensatzId => !this.IsDsme ? this.DsbdData.DatensatzId : null;

		/// <summary>
		/// The &amp;&amp; stops before the DSBD wrapper is touched when it is unset, so DSME
		/// records report false.
		/// </summary>
		public bool IstDbkaVorhanden => !this.IsDsme && this.DsbdData.IstDbkaVorhanden;

		public bool IstDbtnVorhanden => !this.IsDsme && this.DsbdData.IstDbtnVorhanden;

		/// <summary>
		/// From here to the end, values come only from DSME records and are null for DSBD.
		/// </summary>
		public string AktenzeichenKrankenkasse => !this.IsDsme ? null : this.DsmeData.AktenzeichenKrankenkasse;

		public string BetriebsNrVerursacher => !this.IsDsme ? null : this.DsmeData.BetriebsNrVerursacher;

		public string StatusFamilienangehoerige => !this.IsDsme ? null : this.DsmeData.StatusFamilienangehoerige;

		public bool IstDatenbausteinDbanVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbanVorhanden;

		public bool IstDatenbausteinDbeuVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbeuVorhanden;

		public bool IstDatenbausteinDbgbVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbgbVorhanden;

		public bool IstDatenbausteinDbksVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbksVorhanden;

		public bool IstDatenbausteinDbkvVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbkvVorhanden;

		public bool IstDatenbausteinDbmeVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbmeVorhanden;

		public bool IstDatenbausteinDbnaVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbnaVorhanden;

		public bool IstDatenbausteinDbrgVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbrgVorhanden;

		public bool IstDatenbausteinDbsoVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbsoVorhanden;

		public bool IstDatenbausteinDbsvVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbsvVorhanden;

		public bool IstDatenbausteinDbuvVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbuvVorhanden;

		public bool IstDatenbausteinDbvrVorhanden => this.IsDsme && this.DsmeData.IstDatenbausteinDbvrVorhanden;

		/// <summary>
		/// The int? cast lets the conditional combine null with the wrapper's value, so a DSBD
		/// record yields null.
		/// </summary>
		public int? PersonenGruppeAnlage2 => !this.IsDsme ? null : (int?)this.DsmeData.PersonenGruppeAnlage2;

		public string PersonenGruppeBeschreibung => !this.IsDsme ? null : this.DsmeData.PersonenGruppeBeschreibung;

		public string StaatsangehoerigkeitAnlage8 => !this.IsDsme ? null : this.DsmeData.StaatsangehoerigkeitAnlage8;

		public string StaatsangehoerigkeitBeschreibung => !this.IsDsme ? null : this.DsmeData.StaatsangehoerigkeitBeschreibung;

		public int? VersionsNrKernpruefung => !this.IsDsme ? (int?)null : this.DsmeData.VersionsNrKernpruefung;

		public string VersicherungsNummer => !this.IsDsme ? null : this.DsmeData.VersicherungsNummer;
	}
}
