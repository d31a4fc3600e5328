/*
 * Turns a DSME05 or a DSBD03 record into one report model for the DUA procedure. The constructor
 * wraps the record in Dsme05 or Dsbd03 and rejects any other record type. It then resolves the
 * client number with the lookup that fits the variant and fills the block properties in SetBlocks.
 * IsDsme depends on which wrapper is set and steers every read-through property: shared fields
 * come from whichever wrapper exists, while variant-only fields return null for the other variant.
 * Blocks that are absent or belong to the other variant are replaced by instances built from null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;
using Eve.MeldeDaten;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.SV.V201907
{
	public class DsbdDsmeReport : IReport
	{
		private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! DEUEV-Meldung nicht plausibel!";

		public DsbdDsmeReport(ISession session, IDatensatz message)
		{
			// KE and the DBFE blocks are taken from the raw record before the type check, so they
			// are read even for a record that is then rejected.
			KE = message.KE;
			DbfeBlocks = message.DBFE.ToList();

			// Exactly one of DsmeData and DsbdData gets set, and that choice decides IsDsme for
			// the rest of the object's life.
			if (message is DSME05)
			{
				DsmeData = new Dsme05(message as DSME05, session);
			}
			else if (message is DSBD03)
			{
				DsbdData = new Dsbd03(message as DSBD03, session);
			}
			else
			{
				// Only DSME05 and DSBD03 are accepted, and the rejected record is passed along in
				// the exception.
				throw new CreateMessageException(ErrorInvalidMessage, new List<IDatensatz> {message}, null);
			}

			// DSME records resolve the client by record id and insurance number under DUA, while
			// DSBD records resolve it by the Betriebsnummer of the employing establishment.
			if (IsDsme)
			{
				CompanyClientNumber = Utils.GetCompanyClientNumber(
					session,
					DsmeData.DatensatzId,
					DsmeData.VersicherungsNummer,
					VerfahrensKuerzel);
			}
			else
			{
				CompanyClientNumber = Utils.GetCompanyClientNumberDsbd(
					session,
					DsbdData.BetriebsnummerBeschaeftigungsbetrieb);
			}

			// ClientNumber is formatted only when a number is present and IsClientNumber is set;
			// in every other case it stays null.
			IsClientNumber = CompanyClientNumber.ClientNumber.HasValue && CompanyClientNumber.IsClientNumber;
			ClientNumber = IsClientNumber ? CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) : null;

			// Must follow the wrapper assignment, because every presence flag that SetBlocks reads
			// consults DsmeData or DsbdData.
			SetBlocks();
		}

		public bool IsDsme => DsmeData != null;

		public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => EveMeldeDatenVerfahrensKuerzel.DUA;

		private Dsme05 DsmeData { get; set; }
		private Dsbd03 DsbdData { get; set; }

		private CompanyClientNumber CompanyClientNumber { get; set; }

		/// <summary>
		/// Gives each block property either the wrapper's block or an instance built from null.
		/// DBPA and DBTN exist only for DSBD, and all other blocks only for DSME. The presence
		/// flags already return false for the wrong variant, so the IsDsme tests here repeat that
		/// guard. For example, a DSME without DBAN gets new Dban(null), and every DSBD gets
		/// placeholders for all twelve DSME blocks.
		/// </summary>
		private void SetBlocks()
		{
			DbpaBlock = IsDsme || !IstDbpaVorhanden ? new Dbpa(null) : DsbdData.DbpaBlock;
			DbtnBlock = IsDsme || !IstDbtnVorhanden ? new Dbtn(null) : DsbdData.DbtnBlock;
			DbanBlock = IsDsme && IstDatenbausteinDbanVorhanden ? DsmeData.DbanBlock : new Dban(null);
			DbeuBlock = IsDsme && IstDatenbausteinDbeuVorhanden ? DsmeData.DbeuBlock : new Dbeu(null);
			DbgbBlock = IsDsme && IstDatenbausteinDbgbVorhanden ? DsmeData.DbgbBlock : new Dbgb(null);
			DbksBlock = IsDsme && IstDatenbausteinDbksVorhanden ? DsmeData.DbksBlock : new Dbks(null);
			DbkvBlock = IsDsme && IstDatenbausteinDbkvVorhanden ? DsmeData.DbkvBlock : new Dbkv03(null);
			DbmeBlock = IsDsme && IstDatenbausteinDbmeVorhanden ? DsmeData.DbmeBlock : new Dbme05(null);
			DbnaBlock = IsDsme && IstDatenbausteinDbnaVorhanden ? DsmeData.DbnaBlock : new Dbna(null);
			DbrgBlock = IsDsme && IstDatenbausteinDbrgVorhanden ? DsmeData.DbrgBlock : new Dbrg(null);
			DbsoBlock = IsDsme && IstDatenbausteinDbsoVorhanden ? DsmeData.DbsoBlock : new Dbso(null);
			DbsvBlock = IsDsme && IstDatenbausteinDbsvVorhanden ? DsmeData.DbsvBlock : new Dbsv(null);
			DbuvBlock = IsDsme && IstDatenbausteinDbuvVorhanden ? DsmeData.DbuvBlock : new Dbuv0301(null);
			DbvrBlock = IsDsme && IstDatenbausteinDbvrVorhanden ? DsmeData.DbvrBlock : new Dbvr(null);
		}

		public bool IsClientNumber { get; private set; }
		public string ClientNumber { get; private set; }
		public string KE { get; private set; }

		public Dbpa DbpaBlock { get; private set; }
		public Dbtn DbtnBlock { get; private set; }
		public Dban DbanBlock { get; private set; }
		public Dbeu DbeuBlock { get; private set; }
		public Dbgb DbgbBlock { get; private set; }
		public Dbks DbksBlock { get; private set; }
		public Dbkv03 DbkvBlock { get; private set; }
		public Dbme05 DbmeBlock { get; private set; }
		public Dbna DbnaBlock { get; private set; }
		public Dbrg DbrgBlock { get; private set; }
		public Dbso DbsoBlock { get; private set; }
		public Dbsv DbsvBlock { get; private set; }
		public Dbuv0301 DbuvBlock { get; private set; }
		public Dbvr DbvrBlock { get; private set; }

		/// <summary>
		/// Filled with ToList in the constructor, so the report holds its own list of the record's
		/// DBFE entries.
		/// </summary>
		public IReadOnlyCollection<DBFE> DbfeBlocks { get; private set; }

		/// <summary>
		/// Fields that both variants carry are read from whichever wrapper is set, and the null
		/// wrapper is never touched.
		/// </summary>
		public string AktenzeichenVerursacher => IsDsme ? DsmeData.AktenzeichenVerursacher : DsbdData.AktenzeichenVerursacher;
		public string BetriebsNrAbsender => IsDsme ? DsmeData.AbsenderNr : DsbdData.BetriebsNrAbsender;
		public string BetriebsNrAbrechnungsStelle => IsDsme ? DsmeData.BetriebsNrAbrechnungsStelle : DsbdData.BetriebsNrAbrechnungsStelle;
		public string BetriebsNrEmpfaenger => IsDsme ? DsmeData.EmpfaengerNr : DsbdData.BetriebsNrEmpfaenger;
		/// <summary>
		/// The DSME Abgabegrund is cast to int? so that both branches share one type.
		/// </summary>
		public int? Abgabegrund => IsDsme ? (int?)DsmeData.Abgabegrund : DsbdData.Abgabegrund;
		/// <summary>
		/// DSBD has no description here and yields an empty string rather than null.
		/// </summary>
		public string AbgabegrundBeschreibung => IsDsme ? DsmeData.AbgabegrundBeschreibung : string.Empty;
		public DateTime DatumErstellung => IsDsme ? DsmeData.DatumErstellung : DsbdData.DatumErstellung;
		public int FehlerAnzahl => IsDsme ? DsmeData.FehlerAnzahl : DsbdData.FehlerAnzahl;
		public FehlerKennzeichen FEKZ => IsDsme ? DsmeData.FehlerKennzeichen : DsbdData.FehlerKennzeichen;
		public int? Version => IsDsme ? DsmeData.Version : DsbdData.Version;
		public string Verfahren => IsDsme ? DsmeData.Verfahren : DsbdData.Verfahren;
		public string DatensatzId => IsDsme ? DsmeData.DatensatzId : DsbdData.DatensatzId;

		/// <summary>
		/// DSBD-only fields, which are null for a DSME report.
		/// </summary>
		public string BetriebsName1 => !IsDsme ? DsbdData.NameBeschaeftigungsbetrieb1 : null;
		public string BetriebsName2 => !IsDsme ? DsbdData.NameBeschaeftigungsbetrieb2 : null;
		public string BetriebsName3 => !IsDsme ? DsbdData.NameBeschaeftigungsbetrieb3 : null;
		public string Strasse => !IsDsme ? DsbdData.Strasse : null;
		public string Hausnummer => !IsDsme ? DsbdData.Hausnummer : null;
		public string Postleitzahl => !IsDsme ? DsbdData.Postleitzahl : null;
		public string Ort => !IsDsme ? DsbdData.Ort : null;
		public string Beendigungskennzeichen => !IsDsme ? DsbdData.Beendigungskennzeichen : null;
		public string AnsprechparterName => !IsDsme ? DsbdData.AnsprechparterName : null;
		public string AnsprechpartnerAnrede => !IsDsme ? DsbdData.AnsprechpartnerAnrede : null;
		public string AnsprechpartnerTelefon => !IsDsme ? DsbdData.AnsprechpartnerTelefon : null;
		public string AnsprechpartnerFax => !IsDsme ? DsbdData.AnsprechpartnerFax : null;
		public string AnsprechpartnerEmail => !IsDsme ? DsbdData.AnsprechpartnerEmail : null;
		public string WirtschaftsunterklasseWZ2008 => !IsDsme ? DsbdData.WirtschaftsunterklasseWZ2008 : null;
		public string BetriebsNrBetriebsstaette => !IsDsme ? DsbdData.BetriebsnummerBeschaeftigungsbetrieb : null;
		public bool? KennzeichenNamensaenderung => !IsDsme ? DsbdData.KennzeichenNamensaenderung : null;
		public bool? KennzeichenAnschriftaenderung => !IsDsme ? DsbdData.KennzeichenAnschriftaenderung : null;
		public bool? KennzeichenAnsrechpartneraenderung => !IsDsme ? DsbdData.KennzeichenAnsrechpartneraenderung : null;
		/// <summary>
		/// Short-circuits on IsDsme, so DsbdData is only read when it is set.
		/// </summary>
		public bool IstDbpaVorhanden => !IsDsme && DsbdData.IstDbpaVorhanden;
		public bool IstDbtnVorhanden => !IsDsme && DsbdData.IstDbtnVorhanden;

		/// <summary>
		/// DSME-only fields, which are null for a DSBD report.
		/// </summary>
		public string BetriebsNrKrankenkasseVersorger => IsDsme ? DsmeData.BetriebsNrKrankenkasseBeschaeftigter : null;
		public string AktenzeichenKrankenkasse => IsDsme ? DsmeData.AktenzeichenKrankenkasse : null;
		public string BetriebsNrVerursacher => IsDsme ? DsmeData.BetriebsNrVerursacher : null;
		public string StatusFamilienangehoerige => IsDsme ? DsmeData.StatusFamilienangehoerige : null;
		public bool IstDatenbausteinDbanVorhanden => IsDsme && DsmeData.IstDatenbausteinDbanVorhanden;
		public bool IstDatenbausteinDbeuVorhanden => IsDsme && DsmeData.IstDatenbausteinDbeuVorhanden;
		public bool IstDatenbausteinDbgbVorhanden => IsDsme && DsmeData.IstDatenbausteinDbgbVorhanden;
		public bool IstDatenbausteinDbksVorhanden => IsDsme && DsmeData.IstDatenbausteinDbksVorhanden;
		public bool IstDatenbausteinDbkvVorhanden => IsDsme && DsmeData.IstDatenbausteinDbkvVorhanden;
		public bool IstDatenbausteinDbmeVorhanden => IsDsme && DsmeData.IstDatenbausteinDbmeVorhanden;
		public bool IstDatenbausteinDbnaVorhanden => IsDsme && DsmeData.IstDatenbausteinDbnaVorhanden;
		public bool IstDatenbausteinDbrgVorhanden => IsDsme && DsmeData.IstDatenbausteinDbrgVorhanden;
		public bool IstDatenbausteinDbsoVorhanden => IsDsme && DsmeData.IstDatenbausteinDbsoVorhanden;
		public bool IstDatenbausteinDbsvVorhanden => IsDsme && DsmeData.IstDatenbausteinDbsvVorhanden;
		public bool IstDatenbausteinDbuvVorhanden => IsDsme && DsmeData.IstDatenbausteinDbuvVorhanden;
		public bool IstDatenbausteinDbvrVorhanden => IsDsme && DsmeData.IstDatenbausteinDbvrVorhanden;
		/// <summary>
		/// Cast to int? so that the null branch type-checks.
		/// </summary>
		public int? PersonenGruppeAnlage2 => IsDsme ? (int?)DsmeData.PersonenGruppeAnlage2 : null;
		public string PersonenGruppeBeschreibung => IsDsme ? DsmeData.PersonenGruppeBeschreibung : null;
		public string StaatsangehoerigkeitAnlage8 => IsDsme ? DsmeData.StaatsangehoerigkeitAnlage8 : null;
		public string StaatsangehoerigkeitBeschreibung => IsDsme ? DsmeData.StaatsangehoerigkeitBeschreibung : null;
		public int? VersionsNrKernpruefung => IsDsme ? DsmeData.VersionsNrKernpruefung : null;
		public string VersicherungsNummer => IsDsme ? DsmeData.VersicherungsNummer : null;
		public string Versicherungstraeger => IsDsme ? DsmeData.Versicherungstraeger : null;

		public string AbsendernrRentenversicherung => IsDsme ? DsmeData.AbsenderNrRentenversicherung : null;
	}
}
