/*
 * Turns a DSKO record of either the DSKO02 or the DSKO04 type into one flat object that does not
 * depend on the version. The constructor identifies the type with casts and copies the identifier
 * and the error entries. It then picks the version number from whichever type matched and calls
 * the matching private mapping method. That method fills the properties from the type's own member
 * names. Properties are set only during construction.
 */
using System;
using QUANEDEX.Olump.Data.Classes.Block;
using System.Collections.Generic;
using System.Linq;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Record
{
	public class DskoMapper : IRecord
	{
		/// <summary>
		/// Copies DSKO04 members, with the sender, recipient and creator numbers taken from ABSN,
		/// EPNR and ABSNER. BestaetigungFehlerfreierVearbeitung and UebermittlungFehlerprotokoll
		/// are not set here and stay null for this type.
		/// </summary>
		private void MapVersion4(DSKO04 dsko)
		{
			Verfahren = dsko.VF;
			DatumErstellung = dsko.ED;
			BetriebsNrAbsender = dsko.ABSN;
			BetriebsNrEmpfaenger = dsko.EPNR;
			BetriebsNrErsteller = dsko.ABSNER;
			FehlerKennzeichen = dsko.FEKZ;
			FehlerAnzahl = dsko.FEAN;
			SoftwareProduktId = dsko.PRODID;
			SoftwareModifikationsId = dsko.MODID;
			NameErsteller = dsko.NAME1;
			Name2Ersteller = dsko.NAME2;
			Name3Ersteller = dsko.NAME3;
			PostleitzahlErsteller = dsko.PLZ;
			OrtErsteller = dsko.ORT;
			StrasseErsteller = dsko.STR;
			HausNrErsteller = dsko.NR;
			AnredeAnsprechpartnerErsteller = dsko.ANRAP;
			NameAnsprechpartnerErsteller = dsko.NAMEAP;
			TelAnsprechpartnerErsteller = dsko.TELAP;
			FaxAnsprechpartnerErsteller = dsko.FAXAP;
			EmailAnsprechpartnerErsteller = dsko.EMAILAP;
		}

		/// <summary>
		/// Copies DSKO02 members, taking the sender, recipient and creator numbers from the
		/// BBNR-prefixed members, and turns two flags into letter codes.
		/// </summary>
		private void MapVersion2(DSKO02 dsko)
		{
			Verfahren = dsko.VF;
			DatumErstellung = dsko.ED;
			BetriebsNrAbsender = dsko.BBNRAB;
			BetriebsNrEmpfaenger = dsko.BBNREP;
			BetriebsNrErsteller = dsko.BBNRER;
			FehlerKennzeichen = dsko.FEKZ;
			FehlerAnzahl = dsko.FEAN;
			SoftwareProduktId = dsko.PRODID;
			SoftwareModifikationsId = dsko.MODID;
			NameErsteller = dsko.NAME1;
			Name2Ersteller = dsko.NAME2;
			Name3Ersteller = dsko.NAME3;
			PostleitzahlErsteller = dsko.PLZ;
			OrtErsteller = dsko.ORT;
			StrasseErsteller = dsko.STR;
			HausNrErsteller = dsko.NR;
			AnredeAnsprechpartnerErsteller = dsko.ANRAP;
			NameAnsprechpartnerErsteller = dsko.NAMEAP;
			TelAnsprechpartnerErsteller = dsko.TELAP;
			FaxAnsprechpartnerErsteller = dsko.FAXAP;
			EmailAnsprechpartnerErsteller = dsko.EMAILAP;
			// VERBEST true gives "J" and false gives "N".
			BestaetigungFehlerfreierVearbeitung = dsko.VERBEST ? "J" : "N";
			// FERUECK is nullable, so there are three outcomes: true gives "J", false gives "N",
			// and no value gives "K".
			UebermittlungFehlerprotokoll = dsko.FERUECK.HasValue
				? (dsko.FERUECK.Value ? "J" : "N")
				: "K";
		}

		public DskoMapper(IDatensatz dsko)
		{
			// The as casts yield null instead of throwing. This also covers a null argument: both
			// results are null, and the check below throws InvalidCastException before dsko is
			// dereferenced.
			var dsko2 = dsko as DSKO02;
			var dsko4 = dsko as DSKO04;

			if (dsko2 is null && dsko4 is null)
			{
				throw new InvalidCastException("IDatensatz is not a valid DSKO");
			}

			Kennung = dsko.KE;

			// Fehler ends up as an empty list, not null, when DBFE is null or has no entries.
			// Otherwise each entry is wrapped in a Dbfe in its original order.
			List<Dbfe> fehlerList = new List<Dbfe>();
			if (dsko.DBFE != null && dsko.DBFE.Any())
			{
				fehlerList.AddRange(dsko.DBFE.Select(x => new Dbfe(x)).ToList());
			}

			Fehler = fehlerList;
			
			// The check above guarantees that at least one cast succeeded, so dsko4 is non-null
			// whenever dsko2 is null here.
			Version = dsko2 is null ? dsko4.VERNR : dsko2.VERNR;

			if (dsko2 != null)
			{
				MapVersion2(dsko2);
			}

			// MapVersion4 runs after MapVersion2, so for an object that matches both types its
			// values overwrite the earlier ones.
			if (dsko4 != null)
			{
				MapVersion4(dsko4);
			}
		}

		public string Kennung { get; private set; }
		public string Verfahren { get; private set; }
		public string BetriebsNrAbsender { get; private set; }
		public string BetriebsNrEmpfaenger { get; private set; }
		public int? Version { get; private set; }
		public DateTime DatumErstellung { get; private set; }
		public FehlerKennzeichen FehlerKennzeichen { get; private set; }
		public int FehlerAnzahl { get; private set; }
		public string BetriebsNrErsteller { get; private set; }
		public int SoftwareProduktId { get; private set; }
		public int SoftwareModifikationsId { get; private set; }
		public string NameErsteller { get; private set; }
		public string Name2Ersteller { get; private set; }
		public string Name3Ersteller { get; private set; }
		public string PostleitzahlErsteller { get; private set; }
		public string OrtErsteller { get; private set; }
		public string StrasseErsteller { get; private set; }
		public string HausNrErsteller { get; private set; }
		public string AnredeAnsprechpartnerErsteller { get; private set; }
		public string NameAnsprechpartnerErsteller { get; private set; }
		public string TelAnsprechpartnerErsteller { get; private set; }
		public string FaxAnsprechpartnerErsteller { get; private set; }
		public string EmailAnsprechpartnerErsteller { get; private set; }
		public string BestaetigungFehlerfreierVearbeitung { get; private set; }
		public string UebermittlungFehlerprotokoll { get; private set; }
		public IReadOnlyCollection<Dbfe> Fehler { get; private set; }
	}
}
