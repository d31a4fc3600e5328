/*
 * Wraps one DSBD02 message record as an IRecord with readable property names. The constructor
 * stores the source, converts its DBFE entries into Block.Dbfe objects once, and builds the DBKA
 * and DBTN sub-blocks. All other properties read the stored source on each access. The error list
 * and blocks are therefore snapshots taken at construction, while scalar values follow later
 * changes to the source.
 */
using System.Collections.Generic;
using System.Linq;
using SocialInsurance.Germany.Messages.Pocos;
using DBM = SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    public class Dsbd02 : IRecord
    {
        private DBM.DSBD02 BaseValue { get; set; }

        public Dsbd02(DBM.DSBD02 value, NHibernate.ISession session)
        {
            // This must be assigned first because the rest of the constructor reads DBFE, DBKA and
            // DBTN from it. A null value throws on the DBFE access just below.
            BaseValue = value;

            var list = new List<Block.Dbfe>();

            // A null or empty DBFE leaves the list empty, so Fehler is never null. For example,
            // three DBFE entries give three Block.Dbfe objects in the same order.
            if (BaseValue.DBFE != null && BaseValue.DBFE.Any())
            {
                list.AddRange(BaseValue.DBFE.Select(x => new Block.Dbfe(x)).ToList());
            }

            Fehler = list;

            // Both blocks are built unconditionally. IstDbkaVorhanden and IstDbtnVorhanden report
            // whether the message marks them as present, so check those flags before relying on
            // block contents.
            DbkaBlock = new Block.Dbka(BaseValue.DBKA);
            DbtnBlock = new Block.Dbtn(BaseValue.DBTN);
        }


        public string Kennung => BaseValue.KE;
        public int? Version => BaseValue.VERNR;
        public System.DateTime DatumErstellung => BaseValue.ED;
        public string BetriebsNrAbsender => BaseValue.ABSN;
        public string BetriebsNrEmpfaenger => BaseValue.EPNR;
        public string Verfahren => BaseValue.VF;
        public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;
        public int FehlerAnzahl => BaseValue.FEAN;
        public string BetriebsNrBetriebsstaette => BaseValue.BBNRBS;
        public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;
        public int Abgabegrund => BaseValue.GD;
        /// <summary>
        /// This is marked obsolete, so any use raises a compiler warning. The value is still passed
        /// through.
        /// </summary>
        [System.Obsolete]
        public string WirtschaftsunterklasseWZ2008 => BaseValue.WUKL;
        public string BetriebsName1 => BaseValue.NAME1;
        public string BetriebsName2 => BaseValue.NAME2;
        public string BetriebsName3 => BaseValue.NAME3;
        public string Postleitzahl => BaseValue.PLZZU;
        public string Ort => BaseValue.ORT;
        public string Strasse => BaseValue.STR;
        public string Hausnummer => BaseValue.HNR;
        public string PostleitzahlPostfach => BaseValue.PLZPO;
        public string Postfach => BaseValue.POSTFACH;
        public string RuhendKennzeichen => BaseValue.RUHEND;
        public string BetriebsNrMeldendeStelle => BaseValue.BBNRME;
        public string AnsprechpartnerAnrede => BaseValue.ANRAP;
        public string AnsprechparterName => BaseValue.NAMEAP;
        public string AnsprechpartnerTelefon => BaseValue.TELAP;
        public string AnsprechpartnerFax => BaseValue.FAXAP;
        public string AnsprechpartnerEmail => BaseValue.EMAILAP;
        public string AktenzeichenVerursacher => BaseValue.AZVU;
        public string DatensatzId => BaseValue.DATENSATZID;
        public string BetriebsNrVersorgEinrichtBeschaeft => BaseValue.BBNRKK;
        public bool IstDbkaVorhanden => BaseValue.MMKA;
        public bool IstDbtnVorhanden => BaseValue.MMTN;
        public int? Produktnummer => BaseValue.PRODID;
        public int? Moodifikationsnummer => BaseValue.MODID;
        public Block.Dbka DbkaBlock { get; private set; }
        public Block.Dbtn DbtnBlock { get; private set; }
        public IReadOnlyCollection<Block.Dbfe> Fehler { get; private set; }
    }
}
