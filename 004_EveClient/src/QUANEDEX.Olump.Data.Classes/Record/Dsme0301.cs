/*
 * Builds a read view over a DSME0301 record. The constructor wraps each error entry in a Dbfe. It
 * then looks up description texts for the person group, the submission reason and the nationality
 * through the NHibernate session. Finally it wraps every sub-block in its block class. All lookups
 * run during construction, so the session must be usable at that point, but it is not kept
 * afterwards. Most properties read straight through to the wrapped object. The Ist…Vorhanden flags
 * come from the record itself and are separate from each block's IsBlock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;
using FehlerKennzeichen = SocialInsurance.Germany.Messages.Pocos.FehlerKennzeichen;

namespace QUANEDEX.Olump.Data.Classes.Record
{
	public class Dsme0301 : IRecord
	{
		/// <summary>
		/// Returns the Bezeichnung of the matching row with the lowest Id, so duplicate keys
		/// resolve the same way every time. Returns null when no row matches.
		/// </summary>
		private static string GetPersonGroup(ISession session, int key)
		{
			try
			{
				return session.Query<StandardMeldungPersonengruppe>()
							  .Where(x => x.Schluessel != null)
							  .Where(x => x.Schluessel == key)
							  .OrderBy(x => x.Id)
							  .Select(x => x.Bezeichnung)
							  .FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}
		private static string GetMessageReasons(ISession session, int key)
		{
			try
			{
				return session.Query<MeldungAbgabegrund>()
							  .Where(x => x.Schluessel != null)
							  .Where(x => x.Schluessel == key)
							  .OrderBy(x => x.Id)
							  .Select(x => x.Bezeichnung)
							  .FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// The key is a string and is compared as text, so the caller must pass the exact
		/// three-digit form.
		/// </summary>
		private static string GetNationality(ISession session, string key)
		{
			try
			{
				return session.Query<Staat>()
							  .Where(x => x.Angehoerigkeit != null)
							  .Where(x => x.Schluessel == key)
							  .OrderBy(x => x.Id)
							  .Select(x => x.Angehoerigkeit)
							  .FirstOrDefault();
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// This must not be null: the constructor dereferences it at once when it reads DBFE.
		/// </summary>
		private SocialInsurance.Germany.Messages.Pocos.DSME0301 BaseValue { get; set; }

		public Dsme0301(SocialInsurance.Germany.Messages.Pocos.DSME0301 value, ISession session)
		{
			BaseValue = value;
			var fehler = new List<Block.Dbfe>();

			// Fehler is always a list and never null. It is empty when DBFE is null or has no
			// entries.
			if (BaseValue.DBFE != null && BaseValue.DBFE.Any())
			{
				fehler.AddRange(BaseValue.DBFE.Select(x => new Block.Dbfe(x)).ToList());
			}
			Fehler = fehler;

			// These lookups read properties that go through BaseValue, so BaseValue must already
			// be assigned at this point.
			PersonenGruppeBeschreibung = GetPersonGroup(session, PersonenGruppeAnlage2);
			AbgabegrundBeschreibung = GetMessageReasons(session, Abgabegrund);
			int temp;
			// Parses the code and zero-pads it to three digits, so "5" becomes "005" and "42"
			// becomes "042". A null or non-numeric code skips the query and leaves the description
			// null.
			if (int.TryParse(StaatsangehoerigkeitAnlage8, out temp))
			{
				StaatsangehoerigkeitBeschreibung = GetNationality(session, temp.ToString("D3"));
			}
			
			DbanBlock = new Block.Dban(BaseValue.DBAN);
			DbeuBlock = new Block.Dbeu(BaseValue.DBEU);
			DbgbBlock = new Block.Dbgb(BaseValue.DBGB);
			DbksBlock = new Block.Dbks(BaseValue.DBKS);
			DbkvBlock = new Block.Dbkv03(BaseValue.DBKV);
			DbmeBlock = new Block.Dbme03(BaseValue.DBME);
			DbnaBlock = new Block.Dbna(BaseValue.DBNA);
			// This must run after DbmeBlock is assigned. It queries only when the block is
			// present.
			if (DbmeBlock.IsBlock)
			{
				SetDbmeDbValues(DbmeBlock, session);
			}
			DbrgBlock = new Block.Dbrg(BaseValue.DBRG);
			DbsoBlock = new Block.Dbso(BaseValue.DBSO);
			DbsvBlock = new Block.Dbsv(BaseValue.DBSV);
			DbuvBlock = new Block.Dbuv0301(BaseValue.DBUV);
			DbvrBlock = new Block.Dbvr(BaseValue.DBVR);
		}
		/// <summary>
		/// Each description lookup runs only when the block reports the matching flag, which avoids
		/// queries for fields the block does not carry.
		/// </summary>
		private void SetDbmeDbValues(Block.Dbme03 block, ISession session)
		{
			if (block.IstBeitragsGruppe)
			{
				block.SetBeitragsGruppenBeschreibung(session);
			}
			if (block.IstTaetigkeitsSchluessel)
			{
				block.SetTaetigkeitsSchluesselBeschreibung(session);
			}
		}
		public string DatensatzId => BaseValue.DSID;

		public string Kennung => BaseValue.KE;

		public string Verfahren => BaseValue.VF;

		public string BetriebsNrAbsender => BaseValue.BBNRAB;

		public string BetriebsNrEmpfaenger => BaseValue.BBNREP;

		public int? Version => BaseValue.VERNR;

		/// <summary>
		/// The value is returned directly as a DateTime, with no conversion step as in Vosz.
		/// </summary>
		public DateTime DatumErstellung => BaseValue.ED;

		public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;

		public int FehlerAnzahl => BaseValue.FEAN;

		public string VersicherungsNummer => BaseValue.VSNR;

		public string BetriebsNrVerursacher => BaseValue.BBNRVU;

		public string AktenzeichenVerursacher => BaseValue.AZVU;

		public string BetriebsNrKrankenkasseBeschaeftigter => BaseValue.BBNRKK;

		public string AktenzeichenKrankenkasse => BaseValue.AZKK;

		public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;

		public int PersonenGruppeAnlage2 => BaseValue.PERSGR;

		/// <summary>
		/// Set once in the constructor. It is null when the lookup found nothing or failed.
		/// </summary>
		public string PersonenGruppeBeschreibung { get; private set; }

		public int Abgabegrund => BaseValue.GD;

		public string AbgabegrundBeschreibung { get; private set; }

		public string StaatsangehoerigkeitAnlage8 => BaseValue.SASC;

		public string StaatsangehoerigkeitBeschreibung { get; private set; }

		public bool IstDatenbausteinDbmeVorhanden => BaseValue.MMME;

		public Block.Dbme03 DbmeBlock { get; private set; }

		public bool IstDatenbausteinDbnaVorhanden => BaseValue.MMNA;

		public Block.Dbna DbnaBlock { get; private set; }

		public bool IstDatenbausteinDbgbVorhanden => BaseValue.MMGB;

		public Block.Dbgb DbgbBlock { get; private set; }

		public bool IstDatenbausteinDbanVorhanden => BaseValue.MMAN;

		public Block.Dban DbanBlock { get; private set; }

		public bool IstDatenbausteinDbeuVorhanden => BaseValue.MMEU;

		public Block.Dbeu DbeuBlock { get; private set; }

		public bool IstDatenbausteinDbuvVorhanden => BaseValue.MMUV;

		public Block.Dbuv0301 DbuvBlock { get; private set; }

		public bool IstDatenbausteinDbksVorhanden => BaseValue.MMKS;

		public Block.Dbks DbksBlock { get; private set; }

		public bool IstDatenbausteinDbsvVorhanden => BaseValue.MMSV;

		public Block.Dbso DbsoBlock { get; private set; }

		public bool IstDatenbausteinDbvrVorhanden => BaseValue.MMVR;

		public string StatusFamilienangehoerige => BaseValue.KENNZSTA;

		public bool IstDatenbausteinDbkvVorhanden => BaseValue.MMKV;

		public Block.Dbkv03 DbkvBlock { get; private set; }

		public bool IstDatenbausteinDbrgVorhanden => BaseValue.MMRG;

		public Block.Dbrg DbrgBlock { get; private set; }

		public bool IstDatenbausteinDbsoVorhanden => BaseValue.MMSO;

		public Block.Dbsv DbsvBlock { get; private set; }

		public int? VersionsNrKernpruefung => BaseValue.VERNRKP;

		public int? NebenVersionsNr => BaseValue.NEVERNR;

		public string SoftwareProduktId => BaseValue.PRODID;

		public string SoftwareModifikationStandId => BaseValue.MODID;

		public Block.Dbvr DbvrBlock { get; private set; }

		public IReadOnlyCollection<Block.Dbfe> Fehler { get; private set; }
	}
}
