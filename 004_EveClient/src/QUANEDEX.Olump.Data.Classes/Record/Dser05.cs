/*
 * Wraps a DSER05 record for read access. The constructor keeps the record and builds six block
 * wrappers from its DBAU, DBBT, DBZU, DBBV, DBNA and DBAA members. The remaining properties read
 * the record on each access. Two of them also convert a date into a DateTime. The IstDatenbaustein
 * flags come straight from the record's MMDB members, and the block objects are created whether or
 * not those flags are set.
 */
using System;
using QUANEDEX.Olump.Data.Classes.Block;
using NHibernate;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.Record
{
	public class Dser05 : IRecord
	{
		private DSER05 BaseValue { get; set; }

		/// <summary>
		/// value must not be null, since all six block constructors read its members immediately.
		/// </summary>
		public Dser05(DSER05 value, ISession session)
		{
			BaseValue = value;

			DbauBlock = new Dbau05(BaseValue.DBAU);
			DbbtBlock = new Dbbt05(BaseValue.DBBT);
			DbzuBlock = new Dbzu04(BaseValue.DBZU);
			DbbvBlock = new Dbbv(BaseValue.DBBV);
			DbnaBlock = new Dbna(BaseValue.DBNA);
			DbaaBlock = new Dbaa(BaseValue.DBAA);
		}

		public string Kennung => BaseValue.KE;

		public string Verfahren => BaseValue.VF;

		public string BetriebsNrAbsender => BaseValue.ABSN;

		public string BetriebsNrEmpfaenger => BaseValue.EPNR;
		
		public int? Version => BaseValue.VERNR;

		public DateTime DatumErstellung => BaseValue.ED;

		public bool FehlerKennzeichen => BaseValue.FEKZ;

		public int FehlerAnzahl => BaseValue.FEAN;

		public string Versicherungsnummer => BaseValue.VSNR;

		/// <summary>
		/// Converted on every read to a DateTime with Unspecified kind, so no time zone or offset
		/// is attached to the birth date.
		/// </summary>
		public DateTime Geburtsdatum => BaseValue.GEBDA.ToDateTimeUnspecified();

		public string BetriebsNrVerursacher => BaseValue.BBNRVU;

		public string AktenzeichenVerursacher => BaseValue.AZVU;

		public string BetriebsNrEinzugstelleDesBeschaeftigten => BaseValue.BBNRKK;

		public string AktenzeichenKrankenkasse => BaseValue.AZKK;

		public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;

		public int Abgabegrund => BaseValue.GD;

		/// <summary>
		/// BESCHSEIT is first placed at midnight and then converted the same way. The result
		/// therefore has a time of day of 00:00 and an Unspecified kind.
		/// </summary>
		public DateTime BeschaeftigtSeit => BaseValue.BESCHSEIT.AtMidnight().ToDateTimeUnspecified();

		public Versicherungsart VersicherungsArt => BaseValue.ARTVERS;

		public string Geschlecht => BaseValue.GE;

		public Abrechnungsprogramm Abrechnungsprogramm => BaseValue.APRO;

		public string SoftwareherstellerProduktId => BaseValue.PRODID;

		public string SoftwareherstellerModifikatorId => BaseValue.MODID;

		public string DatensatzId => BaseValue.DSID;

		public bool IstDatenbausteinDbauVorhanden => BaseValue.MMDBAU;

		public bool IstDatenbausteinDbbtVorhanden => BaseValue.MMDBBT;

		public bool IstDatenbausteinDbzuVorhanden => BaseValue.MMDBZU;

		public bool IstDatenbausteinDbbvVorhanden => BaseValue.MMDBBV;

		public bool IstDatenbausteinDbnaVorhanden => BaseValue.MMDBNA;

		public bool IstDatenbausteinDbaaVorhanden => BaseValue.MMDBAA;

		public Dbau05 DbauBlock { get; private set; }
		public Dbbt05 DbbtBlock { get; private set; }
		public Dbzu04 DbzuBlock { get; private set; }
		public Dbbv DbbvBlock { get; private set; }
		public Dbna DbnaBlock { get; private set; }
		public Dbaa DbaaBlock { get; private set; }
	}
}
