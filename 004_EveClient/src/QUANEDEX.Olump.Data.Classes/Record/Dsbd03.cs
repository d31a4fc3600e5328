/*
 * Wraps one DSBD03 message record as an IRecord, mirroring the DSBD02 wrapper but with a DBPA
 * block in place of DBKA and fields describing the employing business. The constructor stores the
 * source, turns the DBFE entries into Block.Dbfe objects once, and builds the DBPA and DBTN
 * blocks. Every other property reads the source on each access, so only the errors and blocks are
 * fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using DBM = SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    public class Dsbd03 : IRecord
    {
        private DBM.DSBD03 BaseValue { get; set; }

        public Dsbd03(DBM.DSBD03 value, ISession session)
        {
            // This is stored before anything else because the following lines read DBFE, DBPA and
            // DBTN from it.
            BaseValue = value;

            var list = new List<Block.Dbfe>();

            // A null or empty DBFE yields an empty list, so Fehler is never null. Each entry
            // otherwise becomes one Block.Dbfe, in order.
            if (BaseValue.DBFE != null && BaseValue.DBFE.Any())
            {
                list.AddRange(BaseValue.DBFE.Select(x => new Block.Dbfe(x)).ToList());
            }

            Fehler = list;

            // These blocks are built whether or not MMPA and MMTN mark them as present. Read
            // IstDbpaVorhanden and IstDbtnVorhanden before trusting their contents.
            DbpaBlock = new Block.Dbpa(BaseValue.DBPA);
            DbtnBlock = new Block.Dbtn(BaseValue.DBTN);
        }


        public string Kennung => BaseValue.KE;
        public int? Version => BaseValue.VERNR;
        public System.DateTime DatumErstellung => BaseValue.ED;
        public string BetriebsNrAbsender => BaseValue.ABSN;
        public string BetriebsNrEmpfaenger => BaseValue.EPNR;
        public string Verfahren => BaseValue.VF;
        public DBM.FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;
        public int FehlerAnzahl => BaseValue.FEAN;
        public string BetriebsnummerBeschaeftigungsbetrieb => BaseValue.BBNRBB;
        /// <summary>
        /// This is nullable here, like Abgabegrund below, so callers must handle records that omit
        /// the event date or the reason.
        /// </summary>
        public System.DateTime? DatumErgebnis => BaseValue.DTEREIGNIS;
        public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;
        public int? Abgabegrund => BaseValue.GD;
        public string WirtschaftsunterklasseWZ2008 => BaseValue.WUKL;
        public string NameBeschaeftigungsbetrieb1 => BaseValue.NAMEBB1;
        public string NameBeschaeftigungsbetrieb2 => BaseValue.NAMEBB2;
        public string NameBeschaeftigungsbetrieb3 => BaseValue.NAMEBB3;
        public string Postleitzahl => BaseValue.PLZBB;
        public string Ort => BaseValue.ORTBB;
        public string Strasse => BaseValue.STRBB;
        public string Hausnummer => BaseValue.HNRBB;
        public string Beendigungskennzeichen => BaseValue.KENNZEND;
        public string AnsprechpartnerAnrede => BaseValue.ANRAP;
        public string AnsprechparterName => BaseValue.NAMEAP;
        public string AnsprechpartnerTelefon => BaseValue.TELAP;
        public string AnsprechpartnerFax => BaseValue.FAXAP;
        public string AnsprechpartnerEmail => BaseValue.EMAILAP;
        public string AktenzeichenVerursacher => BaseValue.AZVU;
        public string DatensatzId => BaseValue.DATENSATZID;
        /// <summary>
        /// The three change flags are nullable bools: null means the message carries no value,
        /// which is distinct from false.
        /// </summary>
        public bool? KennzeichenNamensaenderung => BaseValue?.KENNZNAME;
        public bool? KennzeichenAnschriftaenderung => BaseValue?.KENNZANSCHRIFT;
        public bool? KennzeichenAnsrechpartneraenderung => BaseValue?.KENNZANSPRECH;
        public bool IstDbpaVorhanden => BaseValue.MMPA;
        public bool IstDbtnVorhanden => BaseValue.MMTN;
        public int? Produktnummer => BaseValue.PRODID;
        public int? Moodifikationsnummer => BaseValue.MODID;
        public Block.Dbpa DbpaBlock { get; private set; }
        public Block.Dbtn DbtnBlock { get; private set; }
        public IReadOnlyCollection<Block.Dbfe> Fehler { get; private set; }
    }
}
