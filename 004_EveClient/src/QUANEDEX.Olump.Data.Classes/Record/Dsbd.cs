using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;
using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    /// <summary>
    /// Wrapperklasse für den DSBD
    /// </summary>
    public class Dsbd : IRecord
    {
        #region Properties

        /// <summary>
        /// Base value
        /// </summary>
        private DSBD01 BaseValue { get; set; }

        #endregion

        #region Implementation

        /// <summary>
        /// Initializes a new instance of the <see cref="Dsbd"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Dsbd(DSBD01 value, ISession session)
        {
            // BaseValue must be set first, because every property below reads through it. A null
            // value makes the DBFE access two lines down throw a NullReferenceException.
            BaseValue = value;
            // Fehler is built once, here, as a copy. ToList and AddRange materialise the entries,
            // so later changes to BaseValue.DBFE do not show up in Fehler.
            var dbfeList = new List<Dbfe>();
            // The null-conditional yields a bool?, and comparing it with true treats a null DBFE
            // the same as an empty one: both skip the copy.
            if (BaseValue.DBFE?.Any() == true)
                dbfeList.AddRange(BaseValue.DBFE.Select(x => new Dbfe(x)).ToList());
            // Fehler is therefore never null. With no DBFE entries it is an empty collection, so
            // callers can enumerate it without a null check.
            Fehler = dbfeList;
            // The DBKA wrapper is created whether or not IstDbkaVorhanden is set, and it receives
            // whatever BaseValue.DBKA holds. DbkaBlock itself is never null after construction, so
            // a null check on it cannot tell a present block from an absent one; only the flag
            // does.
            DbkaBlock = new Dbka(BaseValue.DBKA);
            // Same rule as for DbkaBlock: DbtnBlock is always assigned, independent of
            // IstDbtnVorhanden.
            DbtnBlock = new Dbtn(BaseValue.DBTN);
        }
        #endregion

        #region IBase implementation

        /// <summary>
        /// Kennung
        /// </summary>
        public string Kennung => BaseValue.KE;

        /// <summary>
        /// Version ID
        /// </summary>
        public int? Version => BaseValue.VERNR;

        /// <summary>
        /// Datum der Erkstellung
        /// </summary>
        public System.DateTime DatumErstellung => BaseValue.ED;

        /// <summary>
        /// Betriebsnummer des Absenders
        /// </summary>
        public string BetriebsNrAbsender => BaseValue.BBNRAB;

        /// <summary>
        /// Betriebsnummer des Empfänger
        /// </summary>
        public string BetriebsNrEmpfaenger => BaseValue.BBNREP;

        /// <summary>
        /// Verfahren
        /// </summary>
        public string Verfahren => BaseValue.VF;

        /// <summary>
        /// Fehlerkennzeichen
        /// </summary>
        public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;

        /// <summary>
        /// Anzahl Fehler
        /// </summary>
        public int FehlerAnzahl => BaseValue.FEAN;

        /// <summary>
        /// Betriebsnummer des Betriebstätte
        /// </summary>
        public string BetriebsNrBetriebsstaette => BaseValue.BBNRBS;

        /// <summary>
        /// Betriebsnummer der Abrechnungsstelle
        /// </summary>
        public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;

        /// <summary>
        /// Abgabegrund
        /// </summary>
        public int Abgabegrund => BaseValue.GD;

        /// <summary>
        /// Wirtschaftsunterklasse 2008 
        /// </summary>
        [System.Obsolete]
        public string WirtschaftsunterklasseWZ2008 => BaseValue.WUKL;

        /// <summary>
        /// Name 1. Teil
        /// </summary>
        public string BetriebsName1 => BaseValue.NAME1;

        /// <summary>
        /// Name 2. Teil
        /// </summary>
        public string BetriebsName2 => BaseValue.NAME2;
        /// <summary>
        /// Name 3. Teil
        /// </summary>
        public string BetriebsName3 => BaseValue.NAME3;
        /// <summary>
        /// Postleitzahl
        /// </summary>
        public string Postleitzahl => BaseValue.PLZZU;
        /// <summary>
        /// Ort
        /// </summary>
        public string Ort => BaseValue.ORT;
        /// <summary>
        /// Strasse
        /// </summary>
        public string Strasse => BaseValue.STR;
        /// <summary>
        /// Hausnummer
        /// </summary>
        public string Hausnummer => BaseValue.HNR;
        /// <summary>
        /// Postleitzahl Postfach
        /// </summary>
        public string PostleitzahlPostfach => BaseValue.PLZPO;
        /// <summary>
        /// Postfach
        /// </summary>
        public string Postfach => BaseValue.POSTFACH;
        /// <summary>
        /// Ruhend Kennzeichen
        /// </summary>
        public string RuhendKennzeichen => BaseValue.RUHEND;
        /// <summary>
        /// Betriebsnummer der meldenden Stelle
        /// </summary>
        public string BetriebsNrMeldendeStelle => BaseValue.BBNRME;
        /// <summary>
        /// Anrede des Ansprechpartner
        /// </summary>
        public string AnsprechpartnerAnrede => BaseValue.ANRAP;
        /// <summary>
        /// Name des Ansprechpartner
        /// </summary>
        public string AnsprechparterName => BaseValue.NAMEAP;
        /// <summary>
        /// Telephon des Ansprechpartner
        /// </summary>
        public string AnsprechpartnerTelefon => BaseValue.TELAP;
        /// <summary>
        /// Fax des Ansprechpartner
        /// </summary>
        public string AnsprechpartnerFax => BaseValue.FAXAP;
        /// <summary>
        /// Email des Ansprechpartner
        /// </summary>
        public string AnsprechpartnerEmail => BaseValue.EMAILAP;
        /// <summary>
        /// Aktenzeichen des Verursacher
        /// </summary>
        public string AktenzeichenVerursacher => BaseValue.AZVU;
        /// <summary>
        /// Datensatz ID
        /// </summary>
        public string DatensatzId => BaseValue.DATENSATZID;

        /// <summary>
        /// Betriebsnummer der Versorgungseinrichtung des Beschäftigen
        /// </summary>
        public string BetriebsNrVersorgEinrichtBeschaeft => BaseValue.BBNRKK;

        /// <summary>
        /// DBFE forkommen
        /// </summary>
        public IReadOnlyCollection<Dbfe> Fehler { get; private set; }

        /// <summary>
        /// Ist der DBKA Vorhanden
        /// </summary>
        public bool IstDbkaVorhanden => BaseValue.MMKA;

        /// <summary>
        /// Das DBKA Objekt
        /// </summary>
        public Dbka DbkaBlock { get; private set; }

        /// <summary>
        /// Ist der DBTN Vorhanden
        /// </summary>
        public bool IstDbtnVorhanden => BaseValue.MMTN;

        /// <summary>
        /// Das DBTN Odbjekt
        /// </summary>
        public Dbtn DbtnBlock { get; private set; }

        #endregion
    }
}
