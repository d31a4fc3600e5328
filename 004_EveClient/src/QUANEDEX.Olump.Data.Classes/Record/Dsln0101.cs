/*
 * Exposes a DSLN0101 record read-only. The constructor builds two block wrappers and a list of
 * wrapped UV entries once, and all other values are read from the record on demand. A null record
 * or a null UV collection ends construction early, leaving the members built after that point
 * null.
 */
using System;
using System.Collections.Generic;
using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.UV;

namespace QUANEDEX.Olump.Data.Classes.Record
{
	public class Dsln0101 : IRecord
	{

		private DSLN0101 BaseValue { get; set; }

		public Dsln0101(DSLN0101 value)
		{
			BaseValue = value;

			// With a null record the object still exists, but DbapBlock, DbfuBlock and
			// Gefahrentarifstellen stay null. Every value property reads through BaseValue and so
			// needs a non-null record.
			if (BaseValue is null)
			{
				return;
			}

			DbapBlock = new Dbap01(BaseValue.DBAP);

			DbfuBlock = new Dbfu(BaseValue.DBFU);

			// A null UV leaves Gefahrentarifstellen null rather than empty; the two blocks above
			// are already set at this point.
			if (BaseValue.UV is null)
			{
				return;
			}

			List<DbUvGtInfo0101> gefStellen = new List<DbUvGtInfo0101>();

			// Each UV entry becomes one DbUvGtInfo0101, in source order. The list length comes
			// from UV and is not compared with ANUV.
			foreach (DSLN0101.UVInfo uvInfo in BaseValue.UV)
			{
				gefStellen.Add(new DbUvGtInfo0101(uvInfo));
			}

			Gefahrentarifstellen = gefStellen;
		}

		public string Kennung => BaseValue.KE;

		public int? Version => BaseValue.VERNRLN;

		public int? NebenVersion => BaseValue.NEVERNR;

		public int? VersionsNrKernPruefung => BaseValue.VERNRDSLN;

		public string Verfahren => BaseValue.VF;

		public string BetriebsNrAbsender => BaseValue.BBNRAB;

		public string BetriebsnrEmpfaenger => BaseValue.BBNREP;

		public DateTime DatumErstellung => BaseValue.ED;

		public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;

		public int FehlerAnzahl => BaseValue.FEAN;

		public int ProduktIdentifier => BaseValue.PRODID;

		public int ModifikationsIdentifier => BaseValue.MODID;

		public string DatensatzId => BaseValue.DSID;

		public string BetriebsnrLohnbetrieb => BaseValue.BBNRLB;

		public string BetriebsnrUVTraeger => BaseValue.BBNRUV;

		public string BetriebsnrAbrechnungsstelle => BaseValue.BBNRAS;

		public int Meldejahr => BaseValue.JAHR;

		public bool IstStorno => BaseValue.KENNZST;

		public string VorgangsId => BaseValue.VOID;

		public int? LaufendeNummer => BaseValue.LFDNR;

		public string Mitgliedsnummer => BaseValue.MNR;

		public int Pin => BaseValue.PIN;

		public string Abgabegrund => BaseValue.UVGRUND;

		public string Meldegrund => BaseValue.MDGRUND;

		/// <summary>
		/// Read directly from ANUV, independently of how many entries the constructor put into
		/// Gefahrentarifstellen.
		/// </summary>
		public int AnzahlGefahrentarife => BaseValue.ANUV;

		public int AnzahlVersicherte => BaseValue.ANZVERS;

		public bool IstBausteinStammdatenfehlerVorhanden => BaseValue.MMFU;

		public bool IstBausteinAnsprechpartnerVorhanden => BaseValue.MMDBAP;

		public Dbfu DbfuBlock { get; private set; }

        public Dbap01 DbapBlock { get; private set; }

        public IReadOnlyCollection<DbUvGtInfo0101> Gefahrentarifstellen { get; private set; }
	}
}
