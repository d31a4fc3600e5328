/*
 * Wraps a DBME04 record and exposes its fields, with most getters returning null when the record
 * itself is null. The constructor decodes two packed codes once: the contribution-group string
 * BYGR into four single digits, and the activity key TTSC into a part A plus digit parts B1 to B4,
 * using the five- or nine-character layout chosen by TaetigkeitsSchluesselVersion. Text
 * descriptions are not filled at construction. A caller must afterwards pass an NHibernate session
 * to SetBeitragsGruppenBeschreibung and SetTaetigkeitsSchluesselBeschreibung, which look up each
 * decoded part in reference tables. Until then every description property stays null.
 */
using System;
using System.Linq;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;
using NodaTime;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbme04 : IBlock
    {
        /// <summary>
        /// True only when BYGR had at least four characters and each of the first four parsed as a
        /// digit; it guards the four BeitragsGruppe digit getters and the description lookup.
        /// </summary>
        internal bool IstBeitragsGruppe => BeitragsGruppenSchluessel != null;

        /// <summary>
        /// True for every non-null block, because CutTaetigkeitsSchluessel returns an empty element
        /// object rather than null for a missing or invalid key; use TaetigkeitsSchluesselVersion
        /// to tell whether the key was actually decoded.
        /// </summary>
        internal bool IstTaetigkeitsSchluessel => TaetigkeitsSchluesselSchluessel != null;

        private BeitragsGruppen BeitragsGruppenSchluessel { get; set; }

        private TaetigkeitsSchluesselElemente TaetigkeitsSchluesselSchluessel { get; set; }

        private DBME04 BaseValue { get; }

        /// <summary>
        /// A null value is accepted: the early return leaves ZeitraumEnde and both decoded keys
        /// null, which the Ist flags and the getters treat as no block.
        /// </summary>
        public Dbme04(DBME04 value)
        {
            BaseValue = value;
            
            if (!IsBlock) return;

            // The end date is converted once here and stored, whereas ZeitraumBeginn converts ZRBG
            // again on every read.
            ZeitraumEnde = Utils.GetDateFromLocalDate(BaseValue.ZREN);
            
            // Both decoders read public getters that go through BaseValue, so they must run after
            // BaseValue has been assigned.
            BeitragsGruppenSchluessel = CutBeitragsGruppen(BeitragsGruppe);
            TaetigkeitsSchluesselSchluessel = CutTaetigkeitsSchluessel(TaetigkeitsSchluessel, TaetigkeitsSchluesselVersion);
        }

        /// <summary>
        /// Splits the contribution-group string by position, so "1021" gives KV 1, RV 0, AV 2 and
        /// PV 1; characters after the fourth are ignored.
        /// </summary>
        private static BeitragsGruppen CutBeitragsGruppen(string group)
        {
            // A null, blank or shorter-than-four string yields null, which leaves
            // IstBeitragsGruppe false.
            if (string.IsNullOrWhiteSpace(group) || group.Length < 4) return null;

            // Any non-digit among the first four characters makes int.Parse throw, and the catch
            // turns that into null so the constructor does not fail.
            try
            {
                return new BeitragsGruppen
                {
                    KV = int.Parse(group.Substring(0, 1)),
                    RV = int.Parse(group.Substring(1, 1)),
                    AV = int.Parse(group.Substring(2, 1)),
                    PV = int.Parse(group.Substring(3, 1))
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Splits the trimmed key by layout: five digits "43104" give A "431", B1 0 and B2 4, while
        /// nine digits "431041112" give A "43104", B1 1, B2 1, B3 1 and B4 2.
        /// </summary>
        private static TaetigkeitsSchluesselElemente CutTaetigkeitsSchluessel(string key, TaetigkeitsSchluesselArt version)
        {
            TaetigkeitsSchluesselElemente retVal;
            // The key is trimmed the same way TaetigkeitsSchluesselVersion trims it, so the length
            // and all-digit checks made there also hold for the substrings and parses below.
            var workValue = key?.Trim();

            switch (version)
            {
                case TaetigkeitsSchluesselArt.FuenfZeichenSchluessel:
                    retVal = new TaetigkeitsSchluesselElemente
                    {
                        A = workValue.Substring(0, 3),
                        B1 = int.Parse(workValue.Substring(3, 1)),
                        B2 = int.Parse(workValue.Substring(4, 1))
                    };
                    break;
                case TaetigkeitsSchluesselArt.NeunZeichenSchluessel:
                    retVal = new TaetigkeitsSchluesselElemente
                    {
                        A = workValue.Substring(0, 5),
                        B1 = int.Parse(workValue.Substring(5, 1)),
                        B2 = int.Parse(workValue.Substring(6, 1)),
                        B3 = int.Parse(workValue.Substring(7, 1)),
                        B4 = int.Parse(workValue.Substring(8, 1))
                    };
                    break;
                // Keine and Ungueltig produce an empty object in which A stays null, B1 and B2 are
                // 0, and B3 and B4 are null.
                default:
                    retVal = new TaetigkeitsSchluesselElemente();
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Fills the four contribution-group descriptions, and does nothing without decoded groups
        /// or a session. Each branch runs its own query; ordering by Id makes the first matching
        /// Bezeichnung win when a key occurs more than once, and no match gives null.
        /// </summary>
        internal void SetBeitragsGruppenBeschreibung(ISession session)
        {
            if (!IstBeitragsGruppe || session == null) return;

            BeitragsGruppeKVBeschreibung = session.Query<StandardKrankenversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == BeitragsGruppenSchluessel.KV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

            BeitragsGruppeRVBeschreibung = session.Query<StandardRentenversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == BeitragsGruppenSchluessel.RV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

            BeitragsGruppeAVBeschreibung = session.Query<StandardArbeitslosenversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == BeitragsGruppenSchluessel.AV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

            BeitragsGruppePVBeschreibung = session.Query<StandardPflegeversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == BeitragsGruppenSchluessel.PV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();
        }

        /// <summary>
        /// Reads from different reference tables for each layout. For Keine or Ungueltig neither
        /// branch runs, so the descriptions stay null even though IstTaetigkeitsSchluessel is true.
        /// </summary>
        internal void SetTaetigkeitsSchluesselBeschreibung(ISession session)
        {
            if (!IstTaetigkeitsSchluessel || session == null) return;

            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.FuenfZeichenSchluessel)
            {
                // In the five-character layout, A is matched on the Schluessel column and the
                // lowest Id wins, while B1 and B2 are matched directly against each table's Id.
                TaetigkeitsSchluesselDescriptionA = session.Query<MeldungTaetigkeitsschluesselA>()
                    .Where(x => x.Schluessel == TaetigkeitsSchluesselSchluessel.A)
                    .OrderBy(x => x.Id)
                    .Select(x => x.Bezeichnung)
                    .FirstOrDefault();

                TaetigkeitsSchluesselDescriptionB1 = session.Query<MeldungTaetigkeitsschluesselB1>()
                    .Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B1)
                    .Select(x => x.Bezeichnung)
                    .FirstOrDefault();

                TaetigkeitsSchluesselDescriptionB2 = session.Query<MeldungTaetigkeitsschluesselB2>()
                    .Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B2)
                    .Select(x => x.Bezeichnung)
                    .FirstOrDefault();
            }

            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.NeunZeichenSchluessel)
            {
                // In the nine-character layout, the five-digit part A is matched on the KldB2010
                // column and its Berufsbezeichnung is taken; B1 to B4 each index their own table
                // by Id and return Klartext.
                TaetigkeitsSchluesselDescriptionA = session.Query<MeldungTaetigkeitsschluesselLfdNr>()
                    .Where(x => x.KldB2010 == TaetigkeitsSchluesselSchluessel.A)
                    .OrderBy(x => x.Id)
                    .Select(x => x.Berufsbezeichnung)
                    .FirstOrDefault();

                TaetigkeitsSchluesselDescriptionB1 = session.Query<MeldungTaetigkeitsschluessel6>()
                    .Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B1)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();

                TaetigkeitsSchluesselDescriptionB2 = session.Query<MeldungTaetigkeitsschluessel7>()
                    .Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B2)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();

                TaetigkeitsSchluesselDescriptionB3 = session.Query<MeldungTaetigkeitsschluessel8>()
                    .Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B3)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();

                TaetigkeitsSchluesselDescriptionB4 = session.Query<MeldungTaetigkeitsschluessel9>()
                    .Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B4)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();
            }
        }

        #region IBlock

        /// <summary>
        /// The other block getters check this first, so a wrapper built from null returns empty
        /// values instead of dereferencing BaseValue.
        /// </summary>
        public bool IsBlock => BaseValue != null;

        public string Kennung => IsBlock ? BaseValue.KE : null;

        #endregion

        #region DBME04

        /// <summary>
        /// "0" = Satz nicht storniert
        /// "1" = Satz storniert
        /// </summary>
        public bool KennzeichenStorno => IsBlock && BaseValue.KENNZST;

        /// <summary>
        /// Inhalte: "F", Leer
        /// Wird im Anwendungsbereich der BV Entgegenabrechnung verwendet. Ansonsten ist kein Inhalt zulässig.
        /// </summary>
        public string KennzeichenGleitzone => IsBlock ? BaseValue.KENNZGLE : null;

        /// <summary>
        /// Beginn des Zeitraums: Format: JJJJMMTT, fehlt bei stundenweiser Meldung (dann verantwortliche Krankenkasse aus BN erkennbar)
        /// </summary>
        public DateTime? ZeitraumBeginn => IsBlock ? BaseValue.ZRBG.AtMidnight().ToDateTimeUnspecified() : (DateTime?) null;

        /// <summary>
        /// Ende des Zeitraums: Format: JJJJMMTT, fehlt bei stundenweiser Meldung (dann verantwortliche Krankenkasse aus BN erkennbar)
        /// </summary>
        public DateTime? ZeitraumEnde { get; private set; }

        /// <summary>
        /// Anzahl Tage kurzfristig Beschäftigter
        /// </summary>
        public int? AnzahlTageKurzfristigBeschaeftigte => IsBlock ? BaseValue.ZLTG : (int?) null;

        /// <summary>
        /// Erforderlich bei Entgeltmeldung 
        /// "0" = nicht belegt 
        /// "1" = EURO
        /// </summary>
        public string WaehrungsKennzeichen => IsBlock ? BaseValue.WG : null;

        /// <summary>
        /// Erforderlich bei Entgeltmeldung 
        /// Sonst nicht belegt 
        /// (nur ganzzahlige Beträge, durch 100 teilbar)
        /// </summary>
        public int? Entgelt => IsBlock ? BaseValue.EG : (int?) null;

        /// <summary>
        /// Verchlüsselte Beitragsgruppen
        /// </summary>
        public string BeitragsGruppe => IsBlock ? BaseValue.BYGR : null;

        /// <summary>
        /// Reads the decoded digit, not BYGR directly, so it is null whenever BYGR could not be
        /// decoded, even if BeitragsGruppe itself is non-null.
        /// </summary>
        public int? BeitragsGruppeKV => IstBeitragsGruppe ? BeitragsGruppenSchluessel.KV : (int?) null;

        public int? BeitragsGruppeRV => IstBeitragsGruppe ? BeitragsGruppenSchluessel.RV : (int?) null;

        public int? BeitragsGruppeAV => IstBeitragsGruppe ? BeitragsGruppenSchluessel.AV : (int?) null;

        public int? BeitragsGruppePV => IstBeitragsGruppe ? BeitragsGruppenSchluessel.PV : (int?) null;

        /// <summary>
        /// Stays null until SetBeitragsGruppenBeschreibung runs with a session.
        /// </summary>
        public string BeitragsGruppeKVBeschreibung { get; private set; }

        public string BeitragsGruppeRVBeschreibung { get; private set; }

        public string BeitragsGruppeAVBeschreibung { get; private set; }

        public string BeitragsGruppePVBeschreibung { get; private set; }

        public string TaetigkeitsSchluessel => IsBlock ? BaseValue.TTSC : null;

        public TaetigkeitsSchluesselArt TaetigkeitsSchluesselVersion
        {
            get
            {
                // Recomputed on each read from TTSC: null gives Keine, exactly five or nine digits
                // after trimming give the matching layout, and anything else, including an empty
                // or whitespace string, gives Ungueltig.
                if (TaetigkeitsSchluessel == null) return TaetigkeitsSchluesselArt.Keine;
                if (TaetigkeitsSchluessel.Trim().Length == 5 && TaetigkeitsSchluessel.Trim().ToCharArray().All(x => char.IsDigit(x))) return TaetigkeitsSchluesselArt.FuenfZeichenSchluessel;
                if (TaetigkeitsSchluessel.Trim().Length == 9 && TaetigkeitsSchluessel.Trim().ToCharArray().All(x => char.IsDigit(x))) return TaetigkeitsSchluesselArt.NeunZeichenSchluessel;
                return TaetigkeitsSchluesselArt.Ungueltig;
            }
        }

        /// <summary>
        /// Picks one label per layout from the arguments; Keine and Ungueltig give an empty string.
        /// </summary>
        private string GetTaetigkeitsSchluesselLabel(params string[] labelsForVersions)
        {
            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Ungueltig) return string.Empty;
            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Keine) return string.Empty;

            // Every caller passes the five-character label first and the nine-character label
            // second, so this subtraction needs FuenfZeichenSchluessel to have the numeric value 2
            // and NeunZeichenSchluessel the value 3.
            var index = (int) TaetigkeitsSchluesselVersion - 2;

            return labelsForVersions[index];
        }

        public string TaetigkeitsSchluesselLabelA => GetTaetigkeitsSchluesselLabel("A", "Ausgeübte Tätigkeit");

        public string TaetigkeitsSchluesselLabelB1 => GetTaetigkeitsSchluesselLabel("B1", "Höchst. Schulabschl.");

        public string TaetigkeitsSchluesselLabelB2 => GetTaetigkeitsSchluesselLabel("B2", "Höchst. berufl. Abschl.");

        /// <summary>
        /// For a five-character key this still returns "B3", although that layout has no B3 part
        /// and TaetigkeitsSchluesselB3 is null.
        /// </summary>
        public string TaetigkeitsSchluesselLabelB3 => GetTaetigkeitsSchluesselLabel("B3", "AN-Überlassung");

        public string TaetigkeitsSchluesselLabelB4 => GetTaetigkeitsSchluesselLabel("B4", "Vertragsform");

        /// <summary>
        /// Stays null until SetTaetigkeitsSchluesselBeschreibung runs with a session and a
        /// decodable key.
        /// </summary>
        public string TaetigkeitsSchluesselDescriptionA { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB1 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB2 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB3 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB4 { get; private set; }

        public string TaetigkeitsSchluesselA => IstTaetigkeitsSchluessel ? TaetigkeitsSchluesselSchluessel.A : null;

        /// <summary>
        /// For a non-null block whose key could not be decoded, this returns 0 rather than null,
        /// because the empty element object has B1 set to 0.
        /// </summary>
        public int? TaetigkeitsSchluesselB1 => IstTaetigkeitsSchluessel ? (int?) TaetigkeitsSchluesselSchluessel.B1 : null;

        public int? TaetigkeitsSchluesselB2 => IstTaetigkeitsSchluessel ? (int?) TaetigkeitsSchluesselSchluessel.B2 : null;

        /// <summary>
        /// Only the nine-character layout sets B3 and B4, so these are null for five-character
        /// keys.
        /// </summary>
        public int? TaetigkeitsSchluesselB3 => IstTaetigkeitsSchluessel ? TaetigkeitsSchluesselSchluessel.B3 : null;

        public int? TaetigkeitsSchluesselB4 => IstTaetigkeitsSchluessel ? TaetigkeitsSchluesselSchluessel.B4 : null;

        /// <summary>
        /// Kennzeichnung der Betriebsstätte, in der der Arbeitnehmer tätig ist.
        /// 000 = Teil des Betriebes (maximal 3-stellig)
        /// </summary>
        public string KennzeichenBetriebsStaette => IsBlock ? BaseValue.KENNZRK : null;

        /// <summary>
        /// "1" = Mehrfachbeschäftigung/versicherungspflichtige Beschäftigung
        /// "0" = nur bei Meldungen nach § 13 Absatz 3 SGB V
        /// </summary>
        public string KennzeichenMehrfachBeschaeftigter => IsBlock ? BaseValue.KENNZMF : null;

        /// <summary>
        /// "1" = Saisonarbeitnehmer
        /// </summary>
        public bool? KennzeichenSaisonarbeitnehmer => IsBlock ? (bool?) BaseValue.KENNZSAN : null;

        #endregion

        /// <summary>
        /// Holds one single-digit group per insurance branch, as parsed from BYGR.
        /// </summary>
        private class BeitragsGruppen
        {
            public int KV { get; set; }

            public int RV { get; set; }

            public int PV { get; set; }

            public int AV { get; set; }
        }

        /// <summary>
        /// A keeps leading zeros because it is text; B1 and B2 default to 0 when not parsed, and B3
        /// and B4 are set only by the nine-character layout.
        /// </summary>
        private class TaetigkeitsSchluesselElemente
        {
            public string A { get; set; }

            public int B1 { get; set; }

            public int B2 { get; set; }

            public int? B3 { get; set; }

            public int? B4 { get; set; }
        }
    }
}
