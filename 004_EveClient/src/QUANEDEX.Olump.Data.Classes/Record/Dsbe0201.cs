/*
 * Wraps a DSBE0201 message record in a read-only view. The constructor stores the record and
 * builds the DBMI, DBHB and DBBF block wrappers from it once. Every other property returns the
 * stored record's member on each read. The payment-indicator text is the only computed value; it
 * is looked up by BZ in a static code table. The record is set only in the constructor.
 */
using System;
using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;
using System.Collections.Generic;

namespace QUANEDEX.Olump.Data.Classes.Record
{
	public class Dsbe0201 : IRecord
	{
		/// <summary>
		/// Maps payment-indicator codes 0 to 5 to display texts. It is static, so all instances
		/// share it, and it is only read, through KennzeichenBeitragzahlungText.
		/// </summary>
		private static Dictionary<int, string> KennzeichenBeitragTexte =
			new Dictionary<int, string>
			{
				{0, "Selbstzahler"},
				{1, "Firmenzahler, Einzelzahlung"},
				{2, "Firmenzahler, Sammelzahlung mit BBNRVU"},
				{3, "Firmenzahler, Sammelzahlung mit BBNRAS"},
				{4, "Firmenzahler, Sammelzahlung mit BBNR Zentrale"},
				{5, "Firmenzahler, Lastschrift"}
			};

		private DSBE0201 BaseValue { get; set; }

		/// <summary>
		/// value must not be null, because the block constructors read its members immediately and
		/// would throw NullReferenceException.
		/// </summary>
		public Dsbe0201(DSBE0201 value)
		{
			BaseValue = value;

			// The blocks are built once here, so later reads of DbmiBlock, DbhbBlock and DbbfBlock
			// return the same instances.
			DbmiBlock = new Dbmi(BaseValue.DBMI);
			DbhbBlock = new Dbhb(BaseValue.DBHB);
			DbbfBlock = new Dbbf(BaseValue.DBBF);
		}

		public string Kennung => BaseValue.KE;

		public int? Version => BaseValue.VERNRDS;

		public int? NebenVersion => BaseValue.NEVERNR;

		public int? VersionsNrKernPruefung => BaseValue.VERNRKP;

		public string Verfahren => BaseValue.VF;

		public string BetriebsNrAbsender => BaseValue.BBNRAB;

		public string BetriebsNrEmpfaenger => BaseValue.BBNREP;

		public DateTime DatumErstellung => BaseValue.ED;

		public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;

		public int FehlerAnzahl => BaseValue.FEAN;

		public bool IstBausteinBestandsfehlerVorhanden => BaseValue.MMBF;

		public string ProduktIdentifier => BaseValue.PRODID;

		public string ModifikationsIdentifier => BaseValue.MODID;

		public string DatensatzId => BaseValue.DSID;

		public DateTime? DatumVerarbeitung => BaseValue.VD;

		public string Name1Arbeitgeber => BaseValue.NA1;

		public string Name2Arbeitgeber => BaseValue.NA2;

		public string Name3Arbeitgeber => BaseValue.NA3;

		public string StrasseDesBetriebes => BaseValue.STR;

		public string HausnummerDesBetriebes => BaseValue.HNR;

		public int PostleitzahlDesBetriebes => BaseValue.PLZ;

		public string OrtDesBetriebes => BaseValue.ORT;

		public string AktenzeichenVerursacher => BaseValue.AZVU;

		public string BetriebsnummerVerursacher => BaseValue.BBNRVU;

		public string BetriebsnummerAbrechnungsstelle => BaseValue.BBNRAS;

		public string BetriebsnummerVersorgung => BaseValue.BBNRBV;

		public string MitgliedsnummerVersicherter => BaseValue.MNRBV;

		public DateTime Abrechnungsmonat => BaseValue.ABMO;

		public DateTime Verarbeitungsmonat => BaseValue.VEMO;

		public string Meldevorgang => BaseValue.MEVO;

		public string VorzeichenSvTage => BaseValue.VZSVTG;

		public int SvTage => BaseValue.SVTG;

		public string VorzeichenLaufendesEntgelt => BaseValue.VZLGA;

		/// <summary>
		/// The amount is returned as stored. Its sign is exposed separately by
		/// VorzeichenLaufendesEntgelt and is not applied to this value.
		/// </summary>
		public int LaufendesEntgelt => BaseValue.LGA;

		public bool IstLgaAusschließlichFiktiv => BaseValue.LGAF;

		public string VorzeichenEinmalEntgelt => BaseValue.VZEGA;

		public int EinmalEntgelt => BaseValue.EGA;

		public string VorzeichenBemessungEinmalEntgelt => BaseValue.VZEGAB;

		public int BemessungEinmalEntgelt => BaseValue.EGAB;

		public int KennzeichenBeitragzahlung => BaseValue.BZ;

		/// <summary>
		/// Looks the code up on each read. For example, BZ = 3 yields "Firmenzahler, Sammelzahlung
		/// mit BBNRAS", while a code outside 0 to 5 makes the dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		public string KennzeichenBeitragzahlungText => KennzeichenBeitragTexte[KennzeichenBeitragzahlung];

		public string VorzeichenPflichtbeitrag => BaseValue.VZPB;

		public int Pflichtbeitrag => BaseValue.PB;

		public bool IstBausteinMitgliedsIdentVorhanden => BaseValue.MMMI;

		public bool IstBausteinHoeherversicherungVorhanden => BaseValue.MMHB;

		public Dbmi DbmiBlock { get; private set; }

		public Dbhb DbhbBlock { get; private set; }

		public Dbbf DbbfBlock { get; private set; }
	}
}
