using System;
using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.BNA
{
    /// <summary>
    /// Datensatz Beitragsnachweis BW02 (Version 11).
    /// </summary>
    public class BW0211 : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }

        /// <summary>
        /// Laufende Nummer.
        /// </summary>
        public int LFDNR { get; set; }

        /// <summary>
        /// Feld für maschinelle Weiterverarbeitung.
        /// </summary>
        public string ABRECHN1 { get; set; }

        /// <summary>
        /// Feld für maschinelle Weiterverarbeitung.
        /// </summary>
        public string ABRECHN2 { get; set; }

        /// <summary>
        /// Beitrag Arbeitsförderung 0010 (HA7BE1).
        /// </summary>
        public int AVBEITR1 { get; set; }

        /// <summary>
        /// Beitrag Arbeitsförderung 0020 (HA9BE1).
        /// </summary>
        public int AVBEITR2 { get; set; }

        /// <summary>
        /// Aktenzeichen krankenkasse.
        /// </summary>
        public string AZKK { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string BBNRAB { get; set; }

        /// <summary>
        /// Betriebsnummer des Arbeitgebers.
        /// </summary>
        public string BBNRAG { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string BBNREP { get; set; }

        /// <summary>
        /// 'Pauschalsteuer für geringfügig Beschäftigte'.
        /// </summary>
        public int BEITR { get; set; }

        /// <summary>
        /// 2. zu zahlender Betrag (HA2BTR).
        /// </summary>
        public int BEITR2 { get; set; }

        /// <summary>
        /// 3. zu zahlender Betrag (HA3BTR).
        /// </summary>
        public int BEITR3 { get; set; }

        /// <summary>
        /// Allgemeiner Beitragssatz.
        /// </summary>
        public int BEITRSA { get; set; }

        /// <summary>
        /// Erhöhter Beitragssatz.
        /// </summary>
        public int BEITRSE { get; set; }

        /// <summary>
        /// Ermäßigter Beitragssatz.
        /// </summary>
        public int BEITRSH { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public DateTime ED { get; set; }

        /// <summary>
        /// Betrag Erstattung Arbeitgeber Aufwendungen für Entgeltfortzahlung (HPABE2).
        /// </summary>
        public int ERSTAAG { get; set; }

        /// <summary>
        /// Anzahl der Fehler.
        /// </summary>
        public int FEAN { get; set; }

        /// <summary>
        /// Umlage Insolvenzgeld 0050 (HA8UMC).
        /// </summary>
        public int INSGU { get; set; }

        /// <summary>
        /// Kennzeichen-Art 1 Nachweis analog § 10 Satz 6 DEÜV (DE) 2 Nachweis analog § 10 Satz 7 DEÜV (DK).
        /// </summary>
        public int KEART { get; set; }

        /// <summary>
        /// Kennzeichen Umlage.
        /// </summary>
        public int KENNUML { get; set; }

        /// <summary>
        /// Kennzeichnung der Betriebsstätte, in der der Arbeitnehmer tätig ist. 000 = Teil des Betriebes (maximal 3-stellig).
        /// </summary>
        public string KENNZRK { get; set; }

        /// <summary>
        /// Beitrag Krankenversicherung 1000 (HARBI).
        /// </summary>
        public int KVBEITR1 { get; set; }

        /// <summary>
        /// Beitrag Krankenversicherung 2000 (HAXBQX).
        /// </summary>
        public int KVBEITR2 { get; set; }

        /// <summary>
        /// Beitrag für den zeitanteiligen Beitrag Krankenversicherung 3000 (HB6BQ3).
        /// </summary>
        public int KVBEITR3 { get; set; }

        /// <summary>
        /// Pauschalbeitrag Krankenversicherung Mitgliedschaft (HB8ABF).
        /// </summary>
        public int KVBEITR6 { get; set; }

        /// <summary>
        /// Beitrag Krankenversicherung Mitgliedschaft (HBMBQS).
        /// </summary>
        public int KVBEITRF { get; set; }

        /// <summary>
        /// Länderkennzeichen nach PLZ-Länder-Zuordnungsdatei.
        /// </summary>
        public string LDKZ { get; set; }

        /// <summary>
        /// Name, Teil 1.
        /// </summary>
        public string NAME1 { get; set; }

        /// <summary>
        /// Name, Teil 2.
        /// </summary>
        public string NAME2 { get; set; }

        /// <summary>
        /// Ordnungsmerkmal (für interne Zwecke).
        /// </summary>
        public string ORDN { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string PLZ { get; set; }

        /// <summary>
        /// Beitrag Pflegeversicherung (HAYAS1).
        /// </summary>
        public int PVBEITR { get; set; }

        /// <summary>
        /// Beitrag Pflegeversicherung Mitgliedschaft (HBPBE5).
        /// </summary>
        public int PVBEITRF { get; set; }

        /// <summary>
        /// Beitrag Rentenversicherung 0100 (HA0BE1).
        /// </summary>
        public int RVBEITR1 { get; set; }

        /// <summary>
        /// Beitrag Rentenversicherung 0300 (HA0BE3).
        /// </summary>
        public int RVBEITR3 { get; set; }

        /// <summary>
        /// Pauschalbeitrag Rentenversicherung Mitgliedschaft (HB9RVB).
        /// </summary>
        public int RVBEITR5 { get; set; }

        /// <summary>
        /// Steuernummer des Arbeitgebers.
        /// </summary>
        public string STNR { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }

        /// <summary>
        /// Gesamtsumme (HASBI1).
        /// </summary>
        public int SUM { get; set; }

        /// <summary>
        /// Ausgleichsumlage U1 in Prozent (HA1UMN).
        /// </summary>
        public int U1 { get; set; }

        /// <summary>
        /// Ausgleichsumlage U2 in Prozent (HA2UMN).
        /// </summary>
        public int U2 { get; set; }

        /// <summary>
        /// Kennzeichen für den Verarbeitungsmodus (maschinelle Weiterverarbeitung).
        /// </summary>
        public string VAMM { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }

        /// <summary>
        /// Verfahren.
        /// </summary>
        public string VF { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Arbeitsförderung 0010 (HA7ZT1).
        /// </summary>
        public string VZAV1 { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Arbeitsförderung 0020 (HA9ZT1).
        /// </summary>
        public string VZAV2 { get; set; }

        /// <summary>
        /// Vorzeichen 'Pauschalsteuer für geringfügig Beschäftigte'.
        /// </summary>
        public string VZBEITR { get; set; }

        /// <summary>
        /// Vorzeichen 2. zu zahlender Betrag (HA2ZTB).
        /// </summary>
        public string VZBEITR2 { get; set; }

        /// <summary>
        /// Vorzeichen 3. zu zahlender Betrag (HA3ZTB).
        /// </summary>
        public string VZBEITR3 { get; set; }

        /// <summary>
        /// Vorzeichen Erstattung Arbeitgeber Aufwendungen für Entgeltfortzahlung (HPAZT1).
        /// </summary>
        public string VZERSTU1 { get; set; }

        /// <summary>
        /// Vorzeichen Umlage Insolvenzgeld 0050 (HA8ZTC).
        /// </summary>
        public string VZINSG { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Krankenversicherung 1000 (HAWZF).
        /// </summary>
        public string VZKV1 { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Krankenversicherung 2000 (HAXZFX).
        /// </summary>
        public string VZKV2 { get; set; }

        /// <summary>
        /// Vorzeichen für den zeitanteiligen Beitrag Krankenversicherung 3000 (HB6ZF3).
        /// </summary>
        public string VZKV3 { get; set; }

        /// <summary>
        /// Vorzeichen Pauschalbeitrag Krankenversicherung Mitgliedschaft (HB8ZTF).
        /// </summary>
        public string VZKV6 { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Krankenversicherung Mitgliedschaft (HBMZTS).
        /// </summary>
        public string VZKVF { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Pflegeversicherung (HAYZT1).
        /// </summary>
        public string VZPV { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Pflegeversicherung Mitgliedschaft (HBPZT5).
        /// </summary>
        public string VZPVF { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Rentenversicherung 0100 (HA0ZT1).
        /// </summary>
        public string VZRV1 { get; set; }

        /// <summary>
        /// Vorzeichen Beitrag Rentenversicherung 0300 (HA0ZT3).
        /// </summary>
        public string VZRV3 { get; set; }

        /// <summary>
        /// Vorzeichen Pauschalbeitrag Rentenversicherung Mitgliedschaft (HB9ZT5).
        /// </summary>
        public string VZRV5 { get; set; }

        /// <summary>
        /// Vorzeichen Gesamtsumme (HASZT1).
        /// </summary>
        public string VZSUM { get; set; }

        /// <summary>
        /// Vorzeichen Ausgleichsumlage U1 in Prozent (HA1ZTN).
        /// </summary>
        public string VZU1 { get; set; }

        /// <summary>
        /// Vorzeichen Ausgleichsumlage U2 in Prozent (HA2ZTN).
        /// </summary>
        public string VZU2 { get; set; }

        /// <summary>
        /// Vorzeichen Zusatzbeitrag Krankenversicherung Mitgliedschaft (HBWZF5).
        /// </summary>
        public string VZZBF { get; set; }

        /// <summary>
        /// Vorzeichen Zusatzbeitrag in Prozent.
        /// </summary>
        public string VZZBP { get; set; }

        /// <summary>
        /// Vorzeichen KV ZWS2 (HAUZWS).
        /// </summary>
        public string VZZWS { get; set; }

        /// <summary>
        /// Erforderlich bei Entgeltmeldung "0" = nicht belegt "1" = EURO.
        /// </summary>
        public string WG { get; set; }

        /// <summary>
        /// Zusatzbeitrag Krankenversicherung Mitgliedschaft (HBWABF).
        /// </summary>
        public int ZBF { get; set; }

        /// <summary>
        /// Zusatzbeitrag in Prozent.
        /// </summary>
        public int ZBP { get; set; }

        /// <summary>
        /// Beginn Nachweis Zeitraum (tt.mm.jJJJJ, GUECC).
        /// </summary>
        public LocalDate ZRBEG { get; set; }

        /// <summary>
        /// Ende Nachweis Zeitraum (tt.mm.jJJJJ, GUELC).
        /// </summary>
        public LocalDate ZREND { get; set; }

        /// <summary>
        /// Zwischensumme.
        /// </summary>
        public int ZWS { get; set; }
    }
}
