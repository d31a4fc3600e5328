using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using QUANEDEX.Olump.Data.Classes.Block;

using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.BNA;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    /// <summary>
    /// EntityClass Bw02 (Mappings)
    /// </summary>
    public class Bw02V12 : IRecord
    {
        private BW0212 BnaData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bw02V12"/> class.
        /// </summary>
        /// <param name="bnaData">The Nachweis data.</param>
        public Bw02V12(BW0212 bnaData)
        {
            this.BnaData = bnaData;
        }

        /// <summary>
        /// Ke
        /// </summary>
        public string Kennung => this.BnaData.KE;

        /// <summary>
        /// Verfahrenskennzeichen des Satzart-Schlüssels
        /// </summary>
        public string Verfahren => this.BnaData.VF;

        /// <summary>
        /// Betriebsnummer des Absenders
        /// </summary>
        public string BetriebsNrAbsender => this.BnaData.ABSN;

        /// <summary>
        /// Betriebsnummer des Empfängers
        /// </summary>
        public string BetriebsNrEmpfaenger => this.BnaData.EPNR;

        /// <summary>
        /// Spezifikationsversion
        /// </summary>
        public int? Version => this.BnaData.VERNR;

        /// <summary>
        /// Datum der Erstellung des Datensatzes
        /// </summary>
        public DateTime DatumErstellung => this.BnaData.ED;

        /// <summary>
        /// Fehler-Kennzeichen
        /// <para>0 keine Fehler gefunden</para>
        /// <para>1 nachgewiesene Fehler ohne Auswirkung auf die weitere Bearbeitung</para>
        /// <para>2 nachgewiesene Fehler mit Auswirkung auf die weitere Bearbeitung</para>
        /// </summary>
        public FehlerKennzeichen Fehlerkennzeichen => this.BnaData.FEKZ;

        /// <summary>
        /// Fehler-Anzahl
        /// </summary>
        public int Fehleranzahl => this.BnaData.FEAN;

        /// <summary>
        /// Datensatz-Identifikationsnummer: DSID im BW0211
        /// </summary>
        public string DatensatzId => this.BnaData.DSID;

        /// <summary>
        /// Aktenzeichen der Krankenkasse: AZKK im BW0211
        /// </summary>
        public string AktenzeichenKrankenkasse => this.BnaData.AZKK;

        /// <summary>
        /// Kennzeichen-Art
        /// <para>1 Nachweis analog § 10 Satz 6 DEÜV (DE)</para>
        /// <para>2 Nachweis analog § 10 Satz 7 DEÜV (DK)</para>
        /// </summary>
        public int KennzeichenArt => this.BnaData.KEART;

        /// <summary>
        /// Betriebsnummer des Arbeitgebers: BBNRAG
        /// </summary>
        public string BetriebsnummerArbeitgeber => this.BnaData.BBNRAG;

        /// <summary>
        /// Beginn Nachweis Zeitraum (tt.mm.jJJJJ, GUECC)
        /// </summary>
        public DateTime BeginnNachweisZeitraum => this.BnaData.ZRBEG.ToDateTimeUnspecified();

        /// <summary>
        /// Ende Nachweis Zeitraum (tt.mm.jJJJJ, GUELC)
        /// </summary>
        public DateTime EndeNachweisZeitraum => this.BnaData.ZREND.ToDateTimeUnspecified();

        /// <summary>
        /// Vorzeichen Beitrag Krankenversicherung 1000 (HAWZF)
        /// </summary>
        public string VorzeichenBeitragKv1000 => this.BnaData.VZKV1;

        /// <summary>
        /// Beitrag Krankenversicherung 1000 (HARBI)
        /// </summary>
        public int BeitragKv1000 => this.BnaData.KVBEITR1;

        /// <summary>
        /// Vorzeichen Beitrag Krankenversicherung 2000 (HAXZFX)
        /// </summary>
        public string VorzeichenKv2000 => this.BnaData.VZKV2;

        /// <summary>
        /// Beitrag Krankenversicherung 2000 (HAXBQX)
        /// </summary>
        public int BeitragKv2000 => this.BnaData.KVBEITR2;

        /// <summary>
        /// Vorzeichen für den zeitanteiligen Beitrag Krankenversicherung 3000 (HB6ZF3)
        /// </summary>
        public string VorzeichenBeitragKv3000 => this.BnaData.VZKV3;

        /// <summary>
        /// Beitrag für den zeitanteiligen Beitrag Krankenversicherung 3000 (HB6BQ3)
        /// </summary>
        public int BeitragKv3000 => this.BnaData.KVBEITR3;

        /// <summary>
        /// Vorzeichen Beitrag Pflegeversicherung (HAYZT1)
        /// </summary>
        public string VorzeichenBeitragPv => this.BnaData.VZPV;

        /// <summary>
        /// Beitrag Pflegeversicherung (HAYAS1)
        /// </summary>
        public int BeitragPv => this.BnaData.PVBEITR;

        /// <summary>
        /// Vorzeichen Beitrag Rentenversicherung 0100 (HA0ZT1)
        /// </summary>
        public string VorzeichenBeitragRv0100 => this.BnaData.VZRV1;

        /// <summary>
        /// Beitrag Rentenversicherung 0100 (HA0BE1)
        /// </summary>
        public int BeitragRv0100 => this.BnaData.RVBEITR1;

        /// <summary>
        /// Vorzeichen Zusatzbeitrag in Prozent
        /// </summary>
        public string VorzeichenZusatzbeitrag => this.BnaData.VZZBP;

        /// <summary>
        /// Zusatzbeitrag in Prozent
        /// </summary>
        public int Zusatzbeitrag => this.BnaData.ZBP;

        /// <summary>
        /// Vorzeichen Beitrag Arbeitsförderung 0010 (HA7ZT1)
        /// </summary>
        public string VorzeichenBeitragAv0010 => this.BnaData.VZAV1;

        /// <summary>
        /// Beitrag Arbeitsförderung 0010 (HA7BE1)
        /// </summary>
        public int BeitragAv0010 => this.BnaData.AVBEITR1;

        /// <summary>
        /// Vorzeichen Beitrag Rentenversicherung 0300 (HA0ZT3)
        /// </summary>
        public string VorzeichenBeitragRv0300 => this.BnaData.VZRV3;

        /// <summary>
        /// Beitrag Rentenversicherung 0300 (HA0BE3)
        /// </summary>
        public int BeitragRv0300 => this.BnaData.RVBEITR3;

        /// <summary>
        /// Vorzeichen Umlage Insolvenzgeld 0050 (HA8ZTC)
        /// </summary>
        public string VorzeichenUmlageIg0050 => this.BnaData.VZINSG;

        /// <summary>
        /// Umlage Insolvenzgeld 0050 (HA8UMC)
        /// </summary>
        public int UmlageIg0050 => this.BnaData.INSGU;

        /// <summary>
        /// Vorzeichen Beitrag Arbeitsförderung 0020 (HA9ZT1)
        /// </summary>
        public string VorzeichenBeitragAv0020 => this.BnaData.VZAV2;

        /// <summary>
        /// Beitrag Arbeitsförderung 0020 (HA9BE1)
        /// </summary>
        public int BeitragAv0020 => this.BnaData.AVBEITR2;

        /// <summary>
        /// Vorzeichen Ausgleichsumlage U1 in Prozent (HA1ZTN)
        /// </summary>
        public string VorzeichenUmlageKaU1 => this.BnaData.VZU1;

        /// <summary>
        /// Ausgleichsumlage U1 in Prozent (HA1UMN)
        /// </summary>
        public int UmlageKaU1 => this.BnaData.U1;

        /// <summary>
        /// Vorzeichen Ausgleichsumlage U2 in Prozent (HA2ZTN)
        /// </summary>
        public string VorzeichenUmlageMaU2 => this.BnaData.VZU2;

        /// <summary>
        /// Ausgleichsumlage U2 in Prozent (HA2UMN)
        /// </summary>
        public int UmlageMaU2 => this.BnaData.U2;

        /// <summary>
        /// Vorzeichen Pauschalbeitrag Krankenversicherung Mitgliedschaft (HB8ZTF)
        /// </summary>
        public string VorzeichenPauschalBeitragKv6000 => this.BnaData.VZKV6;

        /// <summary>
        /// Pauschalbeitrag Krankenversicherung Mitgliedschaft (HB8ABF)
        /// </summary>
        public int PauschalbeitragKv6000 => this.BnaData.KVBEITR6;

        /// <summary>
        /// Vorzeichen Pauschalbeitrag Rentenversicherung Mitgliedschaft (HB9ZT5)
        /// </summary>
        public string VorzeichenPauschalbeitragRv0500 => this.BnaData.VZRV5;

        /// <summary>
        /// Pauschalbeitrag Rentenversicherung Mitgliedschaft (HB9RVB)
        /// </summary>
        public int PauschalbeitragRv0500 => this.BnaData.RVBEITR5;

        /// <summary>
        /// Vorzeichen KV ZWS2 (HAUZWS)
        /// </summary>
        public string VorzeichenZwischensumme => this.BnaData.VZZWS;

        /// <summary>
        /// Zwischensumme
        /// </summary>
        public int Zwischensumme => this.BnaData.ZWS;

        /// <summary>
        /// Vorzeichen Beitrag Krankenversicherung Mitgliedschaft (HBMZTS)
        /// </summary>
        public string VorzeichenBeitragFreiwilligKv => this.BnaData.VZKVF;

        /// <summary>
        /// Beitrag Krankenversicherung Mitgliedschaft (HBMBQS)
        /// </summary>
        public int BeitragFreiwilligKv => this.BnaData.KVBEITRF;

        /// <summary>
        /// Vorzeichen Beitrag Pflegeversicherung Mitgliedschaft (HBPZT5)
        /// </summary>
        public string VorzeichenBeitragFreiwilligPv => this.BnaData.VZPVF;

        /// <summary>
        /// Beitrag Pflegeversicherung Mitgliedschaft (HBPBE5)
        /// </summary>
        public int BeitragFreiwilligPv => this.BnaData.PVBEITRF;

        /// <summary>
        /// Vorzeichen Erstattung Arbeitgeber Aufwendungen für Entgeltfortzahlung (HPAZT1)
        /// </summary>
        public string VorzeichenErstattungArbeitgeberAufwendungenKm => this.BnaData.VZERSTU1;

        /// <summary>
        /// Betrag Erstattung Arbeitgeber Aufwendungen für Entgeltfortzahlung (HPABE2)
        /// </summary>
        public int ErstattungArbeitgeberAufwendungenKm => this.BnaData.ERSTAAG;

        /// <summary>
        /// Vorzeichen Zusatzbeitrag Krankenversicherung Mitgliedschaft (HBWZF5)
        /// </summary>
        public string VorzeichenZusatzbeitragKvFrei => this.BnaData.VZZBF;

        /// <summary>
        ///  Zusatzbeitrag Krankenversicherung Mitgliedschaft (HBWABF)
        /// </summary>
        public int ZusatzbeitragKvFrei => this.BnaData.ZBF;

        /// <summary>
        /// Vorzeichen 2. zu zahlender Betrag (HA2ZTB)
        /// </summary>
        public string VorzeichenBetrag2 => this.BnaData.VZBEITR2;

        /// <summary>
        /// 2. zu zahlender Betrag (HA2BTR)
        /// </summary>
        public int Betrag2 => this.BnaData.BEITR2;

        /// <summary>
        /// Vorzeichen 3. zu zahlender Betrag (HA3ZTB)
        /// </summary>
        public string VorzeichenBetrag3 => this.BnaData.VZBEITR3;

        /// <summary>
        /// 3. zu zahlender Betrag (HA3BTR)
        /// </summary>
        public int Betrag3 => this.BnaData.BEITR3;

        /// <summary>
        /// Vorzeichen Gesamtsumme (HASZT1)
        /// </summary>
        public string VorzeichenSumme => this.BnaData.VZSUM;

        /// <summary>
        /// Gesamtsumme (HASBI1)
        /// </summary>
        public int Summe => this.BnaData.SUM;

        /// <summary>
        /// Name des Arbeitgebers Zeile 1
        /// </summary>
        public string Name1Arbeitgeber => this.BnaData.NAME1;

        /// <summary>
        /// Name des Arbeitgebers Zeile 2
        /// </summary>
        public string Name2Arbeitgeber => this.BnaData.NAME2;

        /// <summary>
        /// Straße/Postfach des Arbeitgebers
        /// </summary>
        public string StraßePostfachArbeitgeber => this.BnaData.STR;

        /// <summary>
        /// Länderkennzeichen nach PLZ-Länder-Zuordnungsdatei
        /// </summary>
        public string LaenderKennzeichen => this.BnaData.LDKZ;

        /// <summary>
        /// Postleitzahl des Arbeitgebers
        /// </summary>
        public string PostleitzahlArbeitgeber => this.BnaData.PLZ;

        /// <summary>
        /// Ort des Arbeitgebers
        /// </summary>
        public string OrtArbeitgeber => this.BnaData.ORT;

        /// <summary>
        /// Feld für maschinelle Weiterverarbeitung
        /// </summary>
        public string Abrechnungsstelle1 => this.BnaData.ABRECHN1;

        /// <summary>
        /// Feld für maschinelle Weiterverarbeitung
        /// </summary>
        public string Abrechnungsstelle2 => this.BnaData.ABRECHN2;

        /// <summary>
        /// Ordnungsmerkmal (für interne Zwecke)
        /// </summary>
        public string Ordnungsmerkmal => this.BnaData.ORDN;

        /// <summary>
        /// Kennzeichen für den Verarbeitungsmodus (maschinelle Weiterverarbeitung)
        /// </summary>
        public string KennzeichenVerarbeitungsMerkmal => this.BnaData.VAMM;

        /// <summary>
        /// Allgemeiner Beitragssatz
        /// </summary>
        public int AllgemeinerBeitragssatz => this.BnaData.BEITRSA;

        /// <summary>
        /// Erhöhter Beitragssatz
        /// </summary>
        public int ErhoehterBeitragssatz => this.BnaData.BEITRSE;

        /// <summary>
        ///  Ermäßigter Beitragssatz
        /// </summary>
        public int ErmaessigterBeitragssatz => this.BnaData.BEITRSH;

        /// <summary>
        /// Kennzeichen Rechtskreis West/Ost
        /// </summary>
        public string KennzeichenRechtskreis => this.BnaData.KENNZRK;

        /// <summary>
        /// Kennzeichen Umlage
        /// </summary>
        public int KennzeichenUmlage => this.BnaData.KENNUML;

        /// <summary>
        /// laufende Nummer
        /// </summary>
        public int LaufendeNr => this.BnaData.LFDNR;

        /// <summary>
        /// Währungskennzeichen
        /// </summary>
        public string WaehrungsKennzeichen => this.BnaData.WG;

        /// <summary>
        /// Vorzeichen 'Pauschalsteuer für geringfügig Beschäftigte'
        /// </summary>
        public string VorzeichenPauschsteuerGeringfgBeschaeftigter => this.BnaData.VZBEITR;

        /// <summary>
        /// 'Pauschalsteuer für geringfügig Beschäftigte'
        /// </summary>
        public int PauschsteuerGeringfgBeschaeftigter => this.BnaData.BEITR;

        /// <summary>
        /// Steuernummer des Arbeitgebers
        /// </summary>
        public string SteuernummerArbeitgeber => this.BnaData.STNR;

        /// <summary>
        /// Kennzeichen Freistellung Insolvenzgeld
        /// </summary>
        public int KennzeichenFreistellungInsolvenz => this.BnaData.KEINSBN;

        #region IRecordBw02

        public IReadOnlyCollection<Dbfe> Fehler { get; private set; }
        #endregion
    }
}
