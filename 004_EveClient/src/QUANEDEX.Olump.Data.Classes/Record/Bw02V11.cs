/*
 * Exposes one BW0211 message record from the BNA namespace through readable property names for the
 * IRecord contract. The constructor only stores the source object. Every property except Fehler is
 * an expression-bodied pass-through that reads the stored object on each access, so values reflect
 * its current state and nothing is copied or validated. Amounts arrive as a sign string plus an
 * int, so callers must combine each Vorzeichen property with its amount themselves.
 */
using System;
using System.Collections.Generic;
using BNA = SocialInsurance.Germany.Messages.Pocos.BNA;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    public class Bw02V11 : IRecord
    {
        /// <summary>
        /// This is the record's only state. It is private so the wrapped message can only be
        /// reached through the named properties below.
        /// </summary>
        private BNA.BW0211 BnaData { get; set; }

        /// <summary>
        /// There is no null check. Passing null succeeds here, and the NullReferenceException only
        /// appears on the first property read.
        /// </summary>
        public Bw02V11(BNA.BW0211 bnaData)
        {
            this.BnaData = bnaData;
        }

        public string Kennung => BnaData.KE;
        public string Verfahren => BnaData.VF;
        public string BetriebsNrAbsender => BnaData.BBNRAB;
        public string BetriebsNrEmpfaenger => BnaData.BBNREP;
        public int? Version => BnaData.VERNR;
        /// <summary>
        /// The creation date is passed through as a plain DateTime, whereas the period boundaries
        /// below need a conversion.
        /// </summary>
        public DateTime DatumErstellung => BnaData.ED;
        public SocialInsurance.Germany.Messages.Pocos.FehlerKennzeichen Fehlerkennzeichen =>
            BnaData.FEKZ;

        public int Fehleranzahl => BnaData.FEAN;
        public string DatensatzId => BnaData.DSID;
        public string AktenzeichenKrankenkasse => BnaData.AZKK;
        public int KennzeichenArt => BnaData.KEART;
        public string BetriebsnummerArbeitgeber => BnaData.BBNRAG;
        /// <summary>
        /// ZRBEG and ZREND are converted with ToDateTimeUnspecified on every read, so callers get a
        /// System.DateTime like the other date properties. Repeated reads repeat the conversion.
        /// </summary>
        public DateTime BeginnNachweisZeitraum => BnaData.ZRBEG.ToDateTimeUnspecified();
        public DateTime EndeNachweisZeitraum => BnaData.ZREND.ToDateTimeUnspecified();
        /// <summary>
        /// From here on, contribution amounts come in pairs: a Vorzeichen string holding the sign
        /// and the following int holding the amount, e.g. VorzeichenBeitragPv with BeitragPv.
        /// Summing the amounts without applying their signs gives wrong totals.
        /// </summary>
        public string VorzeichenBeitragKv1000 => BnaData.VZKV1;

        public int BeitragKv1000 => BnaData.KVBEITR1;
        public string VorzeichenKv2000 => BnaData.VZKV2;
        public int BeitragKv2000 => BnaData.KVBEITR2;
        public string VorzeichenBeitragKv3000 => BnaData.VZKV3;
        public int BeitragKv3000 => BnaData.KVBEITR3;
        public string VorzeichenBeitragPv => BnaData.VZPV;
        public int BeitragPv => BnaData.PVBEITR;
        public string VorzeichenBeitragRv0100 => BnaData.VZRV1;
        public int BeitragRv0100 => BnaData.RVBEITR1;
        public string VorzeichenZusatzbeitrag => BnaData.VZZBP;
        public int Zusatzbeitrag => BnaData.ZBP;
        public string VorzeichenBeitragAv0010 => BnaData.VZAV1;

        public int BeitragAv0010 => BnaData.AVBEITR1;
        public string VorzeichenBeitragRv0300 => BnaData.VZRV3;
        public int BeitragRv0300 => BnaData.RVBEITR3;
        public string VorzeichenUmlageIg0050 => BnaData.VZINSG;
        public int UmlageIg0050 => BnaData.INSGU;
        public string VorzeichenBeitragAv0020 => BnaData.VZAV2;
        public int BeitragAv0020 => BnaData.AVBEITR2;
        public string VorzeichenUmlageKaU1 => BnaData.VZU1;
        public int UmlageKaU1 => BnaData.U1;
        public string VorzeichenUmlageMaU2 => BnaData.VZU2;
        public int UmlageMaU2 => BnaData.U2;
        public string VorzeichenPauschalBeitragKv6000 => BnaData.VZKV6;

        public int PauschalbeitragKv6000 => BnaData.KVBEITR6;
        public string VorzeichenPauschalbeitragRv0500 => BnaData.VZRV5;
        public int PauschalbeitragRv0500 => BnaData.RVBEITR5;
        /// <summary>
        /// Zwischensumme and Summe follow the same sign-plus-amount pattern. They are not
        /// recomputed or checked against the individual amounts; the values in the message are only
        /// relayed.
        /// </summary>
        public string VorzeichenZwischensumme => BnaData.VZZWS;
        public int Zwischensumme => BnaData.ZWS;
        public string VorzeichenBeitragFreiwilligKv => BnaData.VZKVF;
        public int BeitragFreiwilligKv => BnaData.KVBEITRF;
        public string VorzeichenBeitragFreiwilligPv => BnaData.VZPVF;
        public int BeitragFreiwilligPv => BnaData.PVBEITRF;
        public string VorzeichenErstattungArbeitgeberAufwendungenKm => BnaData.VZERSTU1;

        public int ErstattungArbeitgeberAufwendungenKm => BnaData.ERSTAAG;
        public string VorzeichenZusatzbeitragKvFrei => BnaData.VZZBF;
        public int ZusatzbeitragKvFrei => BnaData.ZBF;
        public string VorzeichenBetrag2 => BnaData.VZBEITR2;
        public int Betrag2 => BnaData.BEITR2;
        public string VorzeichenBetrag3 => BnaData.VZBEITR3;
        public int Betrag3 => BnaData.BEITR3;
        public string VorzeichenSumme => BnaData.VZSUM;
        public int Summe => BnaData.SUM;
        /// <summary>
        /// Employer name and address fields follow as plain strings, unchanged from the message.
        /// </summary>
        public string Name1Arbeitgeber => BnaData.NAME1;
        public string Name2Arbeitgeber => BnaData.NAME2;
        public string StraßePostfachArbeitgeber => BnaData.STR;
        public string LaenderKennzeichen => BnaData.LDKZ;
        public string PostleitzahlArbeitgeber => BnaData.PLZ;
        public string OrtArbeitgeber => BnaData.ORT;
        public string Abrechnungsstelle1 => BnaData.ABRECHN1;
        public string Abrechnungsstelle2 => BnaData.ABRECHN2;
        public string Ordnungsmerkmal => BnaData.ORDN;
        public string KennzeichenVerarbeitungsMerkmal => BnaData.VAMM;

        /// <summary>
        /// Contribution rates are ints passed through unchanged, with no scaling or unit
        /// conversion.
        /// </summary>
        public int AllgemeinerBeitragssatz => BnaData.BEITRSA;
        public int ErhoehterBeitragssatz => BnaData.BEITRSE;
        public int ErmaessigterBeitragssatz => BnaData.BEITRSH;
        public string KennzeichenRechtskreis => BnaData.KENNZRK;
        public int KennzeichenUmlage => BnaData.KENNUML;
        public int LaufendeNr => BnaData.LFDNR;
        public string WaehrungsKennzeichen => BnaData.WG;
        /// <summary>
        /// The flat-rate tax is paired with VZBEITR, a sign field without a number suffix, unlike
        /// the VZBEITR2 and VZBEITR3 pairs above.
        /// </summary>
        public string VorzeichenPauschsteuerGeringfgBeschaeftigter => BnaData.VZBEITR;
        public int PauschsteuerGeringfgBeschaeftigter => BnaData.BEITR;
        public string SteuernummerArbeitgeber => BnaData.STNR;
        public IReadOnlyCollection<Block.Dbfe> Fehler { get; private set; }
    }
}
