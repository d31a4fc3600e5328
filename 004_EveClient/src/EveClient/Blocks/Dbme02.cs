/*
 * Wraps one DBME02 record in a read-only view that exposes its fields as nullable properties and
 * splits two coded fields into their digits. The constructor stores the record and, only when one
 * is present, reads the end date and cuts the four-digit contribution group and the five- or
 * nine-digit activity key into private element objects. Those element objects decide
 * IstBeitragsGruppe and IstTaetigkeitsSchluessel. The constructor does not fill the textual
 * descriptions: a caller must afterwards pass an NHibernate session to
 * SetBeitragsGruppenBeschreibung and SetTaetigkeitsSchluesselBeschreibung, or the description
 * properties stay null. The getters answer null, false or an empty label when the record or its
 * parsed key is missing.
 */
using System;
using System.Linq;
using QUANEDEX.Olump.Data.Classes.Block;
using Quanedex.Entities;
using SocialInsurance.Germany.Messages.Pocos;
using NHibernate;
using NHibernate.Linq;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    /// <summary>
    /// Every setter is private, so after construction the only changes are the description strings
    /// written by the two Set methods.
    /// </summary>
    public class Dbme02 : IBlock
    {
        #region Überflüssige Benennungen
        /// <summary>
        /// Holds one decoded contribution group, one digit per character position of the
        /// four-character raw value; only CutBeitragsGruppen creates it.
        /// </summary>
        private class BeitragsGruppen
        {
            public int KV { get; set; }
            public int RV { get; set; }
            public int PV { get; set; }
            /// <summary>
            /// Declared after PV, but CutBeitragsGruppen reads AV from the third character and PV
            /// from the fourth.
            /// </summary>
            public int AV { get; set; }
        }

        /// <summary>
        /// A is the leading text part of the key; B1 and B2 are always set, while B3 and B4 are set
        /// only for the nine-character form and are otherwise null.
        /// </summary>
        private class TaetigkeitsSchluesselElemente
        {
            public string A { get; set; }
            public int B1 { get; set; }
            public int B2 { get; set; }
            public int? B3 { get; set; }
            public int? B4 { get; set; }
        }

        /// <summary>
        /// Splits the raw group into four single digits in the order KV, RV, AV, PV. Null,
        /// whitespace or fewer than four characters give null, and characters after the fourth are
        /// ignored. Example: "1021" yields KV 1, RV 0, AV 2, PV 1.
        /// </summary>
        private static BeitragsGruppen CutBeitragsGruppen(string group)
        {
            if (string.IsNullOrWhiteSpace(group) || group.Length < 4) return null;
            // A character that int.Parse rejects, such as a letter, throws here and the catch
            // turns it into null, so a partly numeric group never yields a half-filled result.
            try
            {
                var r = new BeitragsGruppen() {
                    KV = int.Parse(group.Substring(0, 1)),
                    RV = int.Parse(group.Substring(1, 1)),
                    AV = int.Parse(group.Substring(2, 1)),
                    PV = int.Parse(group.Substring(3, 1))
                };
                return r;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Splits a trimmed activity key by the form that TaetigkeitsSchluesselVersion reported.
        /// The five-character key "12345" gives A "123", B1 4, B2 5. The nine-character key
        /// "123456789" gives A "12345", B1 6, B2 7, B3 8, B4 9. Unlike CutBeitragsGruppen there is
        /// no catch, so the key must already match the form passed in.
        /// </summary>
        private static TaetigkeitsSchluesselElemente CutTaetigkeitsSchluessel(string key, TaetigkeitsSchluesselArt version)
        {
            // An invalid or null key gives null, which leaves IstTaetigkeitsSchluessel false.
            if (version == TaetigkeitsSchluesselArt.Ungueltig)
                return null;
            if (key == null)
                return null;
            TaetigkeitsSchluesselElemente cutElements = null;
            // Trimmed because the version check measured the trimmed length; leading padding would
            // otherwise shift every substring position.
            var cut = key.Trim();
            switch (version)
            {
                case TaetigkeitsSchluesselArt.FuenfZeichenSchluessel:
                    cutElements = new TaetigkeitsSchluesselElemente()
                    {
                        A = cut.Substring(0, 3),
                        B1 = int.Parse(cut.Substring(3, 1)),
                        B2 = int.Parse(cut.Substring(4, 1))
                    };
                    break;
                case TaetigkeitsSchluesselArt.NeunZeichenSchluessel:
                    cutElements = new TaetigkeitsSchluesselElemente()
                    {
                        A = cut.Substring(0, 5),
                        B1 = int.Parse(cut.Substring(5, 1)),
                        B2 = int.Parse(cut.Substring(6, 1)),
                        B3 = int.Parse(cut.Substring(7, 1)),
                        B4 = int.Parse(cut.Substring(8, 1))
                    };
                    break;
                // Reached for Keine, so a record without any key also yields null.
                default:
                    cutElements = null;
                    break;
            }
            return cutElements;
        }
        #endregion

        #region Knowledge-Eigenschaften

        /// <summary>
        /// True only when the constructor parsed the contribution group; it guards the four digit
        /// getters and the description lookup.
        /// </summary>
        internal bool IstBeitragsGruppe
        {
            get
            {
                return BeitragsGruppenSchluessel != null;
            }
        }

        /// <summary>
        /// True only when the constructor parsed the activity key; it guards the part getters and
        /// the description lookup.
        /// </summary>
        internal bool IstTaetigkeitsSchluessel
        {
            get
            {
                return TaetigkeitsSchluesselSchluessel != null;
            }
        }
        #endregion

        #region Knowledge-Properties
        /// <summary>
        /// Set once in the constructor; null when there is no record or the group could not be
        /// parsed.
        /// </summary>
        private BeitragsGruppen BeitragsGruppenSchluessel { get; set; }
        /// <summary>
        /// Set once in the constructor; null when there is no record or the key is missing or
        /// invalid.
        /// </summary>
        private TaetigkeitsSchluesselElemente TaetigkeitsSchluesselSchluessel { get; set; }
        #endregion

        #region Konstruktor

        /// <summary>
        /// The wrapped record. When it is null the block is absent, and every raw-value getter
        /// falls back to null or false.
        /// </summary>
        private DBME02 BaseValue { get; set; }

        /// <summary>
        /// A null value is accepted and produces an empty block rather than an exception.
        /// </summary>
        public Dbme02(DBME02 value)
        {
            BaseValue = value;
            // Without a record all parsing is skipped, leaving ZeitraumEnde and both parsed keys
            // null.
            if (IsBlock)
            {
                // ZeitraumEnde is computed once and stored, whereas ZeitraumBeginn converts ZRBG
                // on every read.
                ZeitraumEnde = Utils.GetDateFromLocalDate(BaseValue.ZREN);
                BeitragsGruppenSchluessel = CutBeitragsGruppen(BeitragsGruppe);
                // TaetigkeitsSchluesselVersion is evaluated from the same raw value, so the cut
                // uses the form that this key was classified as.
                TaetigkeitsSchluesselSchluessel = CutTaetigkeitsSchluessel(TaetigkeitsSchluessel, TaetigkeitsSchluesselVersion);

            }
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Looks up display text for each of the four digits in its own table. Each lookup takes
        /// the Bezeichnung of the lowest-Id row whose Schluessel equals the digit, and a digit
        /// without a matching row leaves that description null. If there is no parsed group or the
        /// session is null, nothing is queried and earlier values remain.
        /// </summary>
        internal void SetBeitragsGruppenBeschreibung(ISession session)
        {
            if ((!IstBeitragsGruppe) || (session == null))
                return;
            // Each of the four lines runs its own query when FirstOrDefault executes.
            BeitragsGruppeKVBeschreibung = session.Query<StandardKrankenversicherungBeitragsgruppe>().Where(x => x.Schluessel == BeitragsGruppenSchluessel.KV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
            BeitragsGruppeRVBeschreibung = session.Query<StandardRentenversicherungBeitragsgruppe>().Where(x => x.Schluessel == BeitragsGruppenSchluessel.RV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
            BeitragsGruppeAVBeschreibung = session.Query<StandardArbeitslosenversicherungBeitragsgruppe>().Where(x => x.Schluessel == BeitragsGruppenSchluessel.AV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
            BeitragsGruppePVBeschreibung = session.Query<StandardPflegeversicherungBeitragsgruppe>().Where(x => x.Schluessel == BeitragsGruppenSchluessel.PV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
        }

        /// <summary>
        /// Picks its tables by key form. For the five-character form, A is matched on Schluessel
        /// (the lowest Id wins) and B1 and B2 on Id, while the B3 and B4 descriptions are left
        /// untouched. For the nine-character form, A is matched on the KldB2010 column and returns
        /// Berufsbezeichnung, and B1 to B4 are matched on Id in the tables numbered 6 to 9 and
        /// return Klartext.
        /// </summary>
        internal void SetTaetigkeitsSchluesselBeschreibung(ISession session)
        {
            if ((!IstTaetigkeitsSchluessel) || (session == null))
                return;
            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.FuenfZeichenSchluessel)
            {
                TaetigkeitsSchluesselDescriptionA = session.Query<MeldungTaetigkeitsschluesselA>().Where(x => x.Schluessel == TaetigkeitsSchluesselSchluessel.A).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
                TaetigkeitsSchluesselDescriptionB1 = session.Query<MeldungTaetigkeitsschluesselB1>().Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B1).Select(x => x.Bezeichnung).FirstOrDefault();
                TaetigkeitsSchluesselDescriptionB2 = session.Query<MeldungTaetigkeitsschluesselB2>().Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B2).Select(x => x.Bezeichnung).FirstOrDefault();
            }
            else if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.NeunZeichenSchluessel)
            {
                TaetigkeitsSchluesselDescriptionA = session.Query<MeldungTaetigkeitsschluesselLfdNr>().Where(x => x.KldB2010 == TaetigkeitsSchluesselSchluessel.A).OrderBy(x => x.Id).Select(x => x.Berufsbezeichnung).FirstOrDefault();
                TaetigkeitsSchluesselDescriptionB1 = session.Query<MeldungTaetigkeitsschluessel6>().Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B1).Select(x => x.Klartext).FirstOrDefault();
                TaetigkeitsSchluesselDescriptionB2 = session.Query<MeldungTaetigkeitsschluessel7>().Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B2).Select(x => x.Klartext).FirstOrDefault();
                // B3 and B4 hold values here as long as the record's key is unchanged since
                // construction, because the nine-character branch of CutTaetigkeitsSchluessel
                // always sets them.
                TaetigkeitsSchluesselDescriptionB3 = session.Query<MeldungTaetigkeitsschluessel8>().Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B3.Value).Select(x => x.Klartext).FirstOrDefault();
                TaetigkeitsSchluesselDescriptionB4 = session.Query<MeldungTaetigkeitsschluessel9>().Where(x => x.Id == TaetigkeitsSchluesselSchluessel.B4.Value).Select(x => x.Klartext).FirstOrDefault();
            }
        }
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Gibt an, ob zu diesem Objekt überhaupt Daten vorliegen.
        /// </summary>
        public bool IsBlock
        {
            get { return BaseValue != null; }
        }

        /// <summary>
        /// Der Block kommt immer nur einmal vor.
        /// </summary>
        public string Kennung
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KE;
            }
        }

        /// <summary>
        /// Without a record this reports false, so this property alone cannot tell an absent block
        /// from a record whose flag is false.
        /// </summary>
        public bool KennzeichenStorno
        {
            get
            {
                if (!IsBlock)
                    return false;
                return BaseValue.KENNZST;
            }
        }

        public string KennzeichenGleitzone
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KENNZGLE;
            }
        }

        /// <summary>
        /// Converted from ZRBG on each read rather than cached like ZeitraumEnde.
        /// </summary>
        public DateTime? ZeitraumBeginn
        {
            get
            {
                if (!IsBlock)
                    return null;
                return Utils.GetDateFromLocalDate(BaseValue.ZRBG);
            }
        }

        /// <summary>
        /// Written only in the constructor; null without a record.
        /// </summary>
        public DateTime? ZeitraumEnde { get; private set; }

        public int? AnzahlTageKurzfristigBeschaeftigte
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.ZLTG;
            }
        }

        public string WaehrungsKennzeichen
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.WG;
            }
        }

        public int? Entgelt
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.EG;
            }
        }

        /// <summary>
        /// Beitragsgruppe als Rohwert.
        /// </summary>
        public string BeitragsGruppe
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.BYGR;
            }
        }

        /// <summary>
        /// Beitragsgruppe Krankenversicherung.
        /// </summary>
        public int? BeitragsGruppeKV
        {
            get
            {
                if (!IstBeitragsGruppe)
                    return null;
                return BeitragsGruppenSchluessel.KV;
            }
        }

        /// <summary>
        /// Beitragsgruppe Rentenversicherung.
        /// </summary>
        public int? BeitragsGruppeRV
        {
            get
            {
                if (!IstBeitragsGruppe)
                    return null;
                return BeitragsGruppenSchluessel.RV;
            }
        }

        /// <summary>
        /// Beitragsgruppe Arbeitslosenversicherung.
        /// </summary>
        public int? BeitragsGruppeAV
        {
            get
            {
                if (!IstBeitragsGruppe)
                    return null;
                return BeitragsGruppenSchluessel.AV;
            }
        }

        /// <summary>
        /// Beitragsgruppe Pflegeversicherung.
        /// </summary>
        public int? BeitragsGruppePV
        {
            get
            {
                if (!IstBeitragsGruppe)
                    return null;
                return BeitragsGruppenSchluessel.PV;
            }
        }

        /// <summary>
        /// Beitragsgruppe Krankenversicherung.
        /// </summary>
        public string BeitragsGruppeKVBeschreibung { get; private set; }

        /// <summary>
        /// Beitragsgruppe Rentenversicherung.
        /// </summary>
        public string BeitragsGruppeRVBeschreibung { get; private set; }

        /// <summary>
        /// Beitragsgruppe Arbeitslosenversicherung.
        /// </summary>
        public string BeitragsGruppeAVBeschreibung { get; private set; }

        /// <summary>
        /// Beitragsgruppe Pflegeversicherung.
        /// </summary>
        public string BeitragsGruppePVBeschreibung { get; private set; }


        /// <summary>
        /// Tätigkeitsschlüssel als Rohwert.
        /// </summary>
        public string TaetigkeitsSchluessel
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.TTSC;
            }
        }

        /// <summary>
        /// Classifies the raw key again on every read. Null gives Keine. A trimmed value of exactly
        /// 5 or exactly 9 characters, all of them Char.IsDigit, gives the matching form. Anything
        /// else gives Ungueltig, for example an empty string, " 1234 " (four characters after
        /// trimming) or "12A45". Without a record the raw key is null, so the result is Keine.
        /// </summary>
        public TaetigkeitsSchluesselArt TaetigkeitsSchluesselVersion
        {
            get
            {
                if (TaetigkeitsSchluessel == null)
                    return TaetigkeitsSchluesselArt.Keine;
                if ((TaetigkeitsSchluessel.Trim().Length == 5))
                    if (TaetigkeitsSchluessel.Trim().ToCharArray().All(x => Char.IsDigit(x)))
                        return TaetigkeitsSchluesselArt.FuenfZeichenSchluessel;
                if ((TaetigkeitsSchluessel.Trim().Length == 9))
                    if (TaetigkeitsSchluessel.Trim().ToCharArray().All(x => Char.IsDigit(x)))
                        return TaetigkeitsSchluesselArt.NeunZeichenSchluessel;
                return TaetigkeitsSchluesselArt.Ungueltig;
            }
        }

        /// <summary>
        /// Returns the label for the current key form: the first argument when the form's numeric
        /// value is 2, the second when it is 3. Every caller therefore passes the short code first
        /// and the long caption second. An invalid or missing key yields an empty string.
        /// </summary>
        private string GetTaetigkeitsSchluesselLabel(params string[] labelsForVersions)
        {
            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Ungueltig)
                return string.Empty;
            if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Keine)
                return string.Empty;
            var ix = (int)TaetigkeitsSchluesselVersion - 2;
            return labelsForVersions[ix];
        }

        /// <summary>
        /// Tätigkeitsschlüssel A Beschriftung.
        /// </summary>
        public string TaetigkeitsSchluesselLabelA
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel("A", "Ausgeübte Tätigkeit");
            }
        }

        /// <summary>
        /// Tätigkeitsschlüssel B1 Beschriftung.
        /// </summary>
        public string TaetigkeitsSchluesselLabelB1
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel("B1", "Höchst. Schulabschl.");
            }
        }

        /// <summary>
        /// Tätigkeitsschlüssel B2 Beschriftung.
        /// </summary>
        public string TaetigkeitsSchluesselLabelB2
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel("B2", "Höchst. berufl. Abschl.");
            }
        }

        /// <summary>
        /// Tätigkeitsschlüssel B3 Beschriftung.
        /// </summary>
        public string TaetigkeitsSchluesselLabelB3
        {
            get
            {
                // For a five-character key this still returns "B3", although
                // TaetigkeitsSchluesselB3 is null for that form.
                return GetTaetigkeitsSchluesselLabel("B3", "AN-Überlassung");
            }
        }

        /// <summary>
        /// Tätigkeitsschlüssel B4 Beschriftung.
        /// </summary>
        public string TaetigkeitsSchluesselLabelB4
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel("B4", "Vertragsform");
            }
        }

        /// <summary>
        /// Filled only by SetTaetigkeitsSchluesselBeschreibung; null until it runs or when no row
        /// matched.
        /// </summary>
        public string TaetigkeitsSchluesselDescriptionA { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB1 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB2 { get; private set; }

        /// <summary>
        /// Stays null for a five-character key, since only the nine-character branch sets it.
        /// </summary>
        public string TaetigkeitsSchluesselDescriptionB3 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB4 { get; private set; }

        /// <summary>
        /// Parsed part A; null when the record is absent or the raw key is missing or invalid.
        /// </summary>
        public string TaetigkeitsSchluesselA
        {
            get
            {
                if (!IstTaetigkeitsSchluessel)
                    return null;
                return TaetigkeitsSchluesselSchluessel.A;
            }
        }

        public int? TaetigkeitsSchluesselB1
        {
            get
            {
                if (!IstTaetigkeitsSchluessel)
                    return null;
                return TaetigkeitsSchluesselSchluessel.B1;
            }
        }

        public int? TaetigkeitsSchluesselB2
        {
            get
            {
                if (!IstTaetigkeitsSchluessel)
                    return null;
                return TaetigkeitsSchluesselSchluessel.B2;
            }
        }

        /// <summary>
        /// Also null for a five-character key, which has no third digit after A.
        /// </summary>
        public int? TaetigkeitsSchluesselB3
        {
            get
            {
                if (!IstTaetigkeitsSchluessel)
                    return null;
                return TaetigkeitsSchluesselSchluessel.B3;
            }
        }

        /// <summary>
        /// Also null for a five-character key, which has no fourth digit after A.
        /// </summary>
        public int? TaetigkeitsSchluesselB4
        {
            get
            {
                if (!IstTaetigkeitsSchluessel)
                    return null;
                return TaetigkeitsSchluesselSchluessel.B4;
            }
        }

        public string KennzeichenBetriebsStaette
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KENNZRK;
            }
        }

        public string KennzeichenMehrfachBeschaeftigter
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KENNZMF;
            }
        }
        #endregion

    }
}
