using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.AAG;
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    /// <summary>
    /// Wrapper klasse für einen DSER04 Satz
    /// </summary>
    public class Dser04 : IRecord
    {
        #region Properties

        /// <summary>
        /// DSER04 Klasse
        /// </summary>
        private DSER04 BaseValue { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Dser04"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Dser04(DSER04 value, ISession session)
        {
            // BaseValue must be assigned before anything else, because all properties read through
            // it. A null value throws at the DBFE access below.
            BaseValue = value;
            // Fehler is a snapshot taken at construction; later changes to BaseValue.DBFE are not
            // reflected in it.
            var dbfeList = new List<Dbfe>();
            // Comparing the bool? with true treats a null DBFE like an empty one, so neither case
            // throws.
            if (BaseValue.DBFE?.Any() == true)
                dbfeList.AddRange(BaseValue.DBFE.Select(x => new Dbfe(x)).ToList());
            // Fehler is never null; it is an empty collection when the record carries no DBFE
            // entries.
            Fehler = dbfeList;

            // All six block wrappers are built unconditionally, whatever the matching
            // IstDatenbaustein...Vorhanden flags say. None of these properties is ever null, so
            // only the flags distinguish present from absent blocks. The order among the six does
            // not matter, since each constructor gets only its own BaseValue member.
            DbauBlock = new Dbau04(BaseValue.DBAU);
            DbbtBlock = new Dbbt04(BaseValue.DBBT);
            DbzuBlock = new Dbzu04(BaseValue.DBZU);
            DbbvBlock = new Dbbv(BaseValue.DBBV);
            DbnaBlock = new Dbna(BaseValue.DBNA);
            DbaaBlock = new Dbaa(BaseValue.DBAA);
        }
        #endregion

        #region IBase implementation

        /// <summary>
        /// Kennung
        /// </summary>
        public string Kennung => BaseValue.KE;

        /// <summary>
        /// Verfahren
        /// </summary>
        public string Verfahren => BaseValue.VF;

        /// <summary>
        /// Betriebsnummer des Absenders
        /// </summary>
        public string BetriebsNrAbsender => BaseValue.BBNRAB;

        /// <summary>
        /// Betriebsnummer des Empfaengers
        /// </summary>
        public string BetriebsNrEmpfaenger => BaseValue.BBNREP;

        /// <summary>
        /// Versnr
        /// </summary>
        public int? Version => BaseValue.VERNR;

        /// <summary>
        /// Erstellungsdatum
        /// </summary>
        public DateTime DatumErstellung => BaseValue.ED;

        /// <summary>
        /// Fehlerkennzeichen
        /// </summary>
        public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;

        /// <summary>
        /// Fehleranzahl
        /// </summary>
        public int FehlerAnzahl => BaseValue.FEAN;

        /// <summary>
        /// Versicherungsnummer
        /// </summary>
        public string Versicherungsnummer => BaseValue.VSNR;

        /// <summary>
        /// Geburtsdatum
        /// </summary>
        public DateTime Geburtsdatum => BaseValue.GEBDA.ToDateTimeUnspecified();

        /// <summary>
        /// Betriebsnummer des Verursachers
        /// </summary>
        public string BetriebsNrVerursacher => BaseValue.BBNRVU;

        /// <summary>
        /// Aktenzeichen des Verursachers
        /// </summary>
        public string AktenzeichenVerursacher => BaseValue.AZVU;

        /// <summary>
        /// Betriebsnummer der Einzugsstelle des Beschäftigen
        /// </summary>
        public string BetriebsNrEinzugstelleDesBeschaeftigten => BaseValue.BBNRKK;

        /// <summary>
        /// Aktenzeichen Krankenkasse
        /// </summary>
        public string AktenzeichenKrankenkasse => BaseValue.AZKK;

        /// <summary>
        /// Betriebsnummer der abrechnungsstelle
        /// </summary>
        public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;

        /// <summary>
        /// Abgabegrund
        /// </summary>
        public int Abgabegrund => BaseValue.GD;

        /// <summary>
        /// Beschäftigt seit
        /// </summary>
        public DateTime BeschaeftigtSeit => BaseValue.BESCHSEIT.AtMidnight().ToDateTimeUnspecified();

        /// <summary>
        /// Art der Versicherung
        /// </summary>
        public int VersicherungsArt => BaseValue.ARTVERS;

        /// <summary>
        /// Geschlecht
        /// </summary>
        public string Geschlecht => BaseValue.GE;

        /// <summary>
        /// Abrechnungsprogramm
        /// </summary>
        public int Abrechnungsprogramm => BaseValue.APRO;

        /// <summary>
        /// Softwarehersteller Produkt ID
        /// </summary>
        public string SoftwareherstellerProduktId => BaseValue.PRODID;

        /// <summary>
        /// Softwarehersteller Modifikator Id
        /// </summary>
        public string SoftwareherstellerModifikatorId => BaseValue.MODID;

        /// <summary>
        /// Datensatz Id
        /// </summary>
        public string DatensatzId => BaseValue.DSID;

        /// <summary>
        /// Ist der Datenbaustein DBAU vorhanden
        /// </summary>
        public bool IstDatenbausteinDbauVorhanden => BaseValue.MMDBAU;

        /// <summary>
        /// Ist der Datenbaustein DBBT vorhanden
        /// </summary>
        public bool IstDatenbausteinDbbtVorhanden => BaseValue.MMDBBT;

        /// <summary>
        /// Ist der Datenbaustein DBZU vorhanden
        /// </summary>
        public bool IstDatenbausteinDbzuVorhanden => BaseValue.MMDBZU;

        /// <summary>
        /// Ist der Datenbaustein DBBV vorhanden
        /// </summary>
        public bool IstDatenbausteinDbbvVorhanden => BaseValue.MMDBBV;

        /// <summary>
        /// Ist der Datenbaustein DBNA vorhanden
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden => BaseValue.MMDBNA;

        /// <summary>
        /// Ist der Datenbaustein DBAA vorhanden
        /// </summary>
        public bool IstDatenbausteinDbaaVorhanden => BaseValue.MMDBAA;

        /// <summary>
        /// DBFE Objekte
        /// </summary>
        public IReadOnlyCollection<Dbfe> Fehler { get; private set; }

        /// <summary>
        /// Das DBAU Objekt
        /// </summary>
        public Dbau04 DbauBlock { get; private set; }

        /// <summary>
        /// Das DBBT Objekt
        /// </summary>
        public Dbbt04 DbbtBlock { get; private set; }

        /// <summary>
        /// Das DBZU Objekt
        /// </summary>
        public Dbzu04 DbzuBlock { get; private set; }

        /// <summary>
        /// Das DBBV Objekt
        /// </summary>
        public Dbbv DbbvBlock { get; private set; }

        /// <summary>
        /// Das DBNA Objekt
        /// </summary>
        public Dbna DbnaBlock { get; private set; }

        /// <summary>
        /// Das DBAA Objekt
        /// </summary>
        public Dbaa DbaaBlock { get; private set; }

        #endregion
    }
}
