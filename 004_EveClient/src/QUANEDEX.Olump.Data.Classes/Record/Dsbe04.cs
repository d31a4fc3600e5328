/*
 * Wraps one DSBE04 message record as an IRecord and adds a text lookup for the contribution
 * payment indicator. The constructor stores the source, builds the DBMI and DBHB blocks, and
 * converts the DBFE entries into Block.Dbfe objects once. The remaining properties read the stored
 * source on each access, so they follow later changes while the errors and blocks do not.
 */
using System.Collections.Generic;
using System.Linq;
using DBM = SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    public class Dsbe04 : IRecord
    {
        private DBM.DSBE04 BaseValue { get; set; }

        /// <summary>
        /// This table is static and shared by all instances. It is only read, through
        /// KennzeichenBeitragzahlungText, and covers keys 0 to 5.
        /// </summary>
        private static Dictionary<int, string> KennzeichenBeitragTexte = new Dictionary<int, string>()
        {
            { 0, "Selbstzahler" },
            { 1, "Firmenzahler, Einzelzahlung" },
            { 2, "Firmenzahler, Sammelzahlung mit BBNRVU" },
            { 3, "Firmenzahler, Sammelzahlung mit BBNRAS" },
            { 4, "Firmenzahler, Sammelzahlung mit BBNR Zentrale" },
            { 5, "Firmenzahler, Lastschrift" }
        };

        public Dsbe04(DBM.DSBE04 value)
        {
            BaseValue = value;

            // These blocks are created regardless of the MMMI and MMHB flags.
            // IstBausteinMitgliedsIdentVorhanden and IstBausteinHoeherversicherungVorhanden tell
            // whether the message marks them as present.
            DbmiBlock = new Block.Dbmi(BaseValue.DBMI);
            DbhbBlock = new Block.Dbhb(BaseValue.DBHB);
            // The null-conditional Select combined with ?? makes a null DBFE produce an empty
            // list, so Fehler is never null. An empty DBFE likewise yields an empty list.
            Fehler = BaseValue.DBFE?.Select(x => new Block.Dbfe(x)).ToList() ?? new List<Block.Dbfe>();
        }


        public string Kennung => BaseValue.KE;
        /// <summary>
        /// Version comes from VERNRDS. The kernel check version VERNRKP is exposed separately on
        /// the next property.
        /// </summary>
        public int? Version => BaseValue.VERNRDS;
        public int? VersionsNrKernPruefung => BaseValue.VERNRKP;
        public string Verfahren => BaseValue.VF;
        public string AbsenderNr => BaseValue.ABSN;
        public string EmpfaengerNr => BaseValue.EPNR;
        public System.DateTime DatumErstellung => BaseValue.ED;
        public DBM.FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;
        public int FehlerAnzahl => BaseValue.FEAN;
        public string ProduktIdentifier => BaseValue.PRODID;
        public string ModifikationsIdentifier => BaseValue.MODID;
        public string DatensatzId => BaseValue.DSID;
        public System.DateTime? DatumVerarbeitung => BaseValue.VD;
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
        public System.DateTime Abrechnungsmonat => BaseValue.ABMO;
        public System.DateTime Verarbeitungsmonat => BaseValue.VEMO;
        public string Meldevorgang => BaseValue.MEVO;
        /// <summary>
        /// Day counts and amounts come as a sign string plus an int value, as in VorzeichenSvTage
        /// with SvTage. Apply the sign before summing or comparing.
        /// </summary>
        public string VorzeichenSvTage => BaseValue.VZSVTG;
        public int SvTage => BaseValue.SVTG;
        public string VorzeichenLaufendesEntgelt => BaseValue.VZLGA;
        public int LaufendesEntgelt => BaseValue.LGA;
        public bool IstLgaAusschließlichFiktiv => BaseValue.LGAF;
        public string VorzeichenEinmalEntgelt => BaseValue.VZEGA;
        public int EinmalEntgelt => BaseValue.EGA;
        public string VorzeichenBemessungEinmalEntgelt => BaseValue.VZEGAB;
        public int BemessungEinmalEntgelt => BaseValue.EGAB;
        public int KennzeichenBeitragzahlung => BaseValue.BZ;
        /// <summary>
        /// Looks up BZ in the static table on each read. For example, BZ 3 returns "Firmenzahler,
        /// Sammelzahlung mit BBNRAS", and any value outside 0 to 5 throws KeyNotFoundException.
        /// </summary>
        public string KennzeichenBeitragzahlungText => KennzeichenBeitragTexte[KennzeichenBeitragzahlung];
        public string VorzeichenPflichtbeitrag => BaseValue.VZPB;
        public int Pflichtbeitrag => BaseValue.PB;

        public bool IstBausteinMitgliedsIdentVorhanden => BaseValue.MMMI;
        public bool IstBausteinHoeherversicherungVorhanden => BaseValue.MMHB;

        public Block.Dbmi DbmiBlock { get; private set; }
        public Block.Dbhb DbhbBlock { get; private set; }

        public IReadOnlyCollection<Block.Dbfe> Fehler { get; private set; }
    }
}
