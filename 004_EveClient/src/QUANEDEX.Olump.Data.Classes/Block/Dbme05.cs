/*
 * Wraps a DBME05 message object and presents its fields as properties, adding parsed and looked-up
 * detail for two coded strings. The constructor stores the wrapped value and, only when it is
 * non-null, fixes ZeitraumEnde and splits the BeitragsGruppe and TaetigkeitsSchluessel strings
 * into private element objects. The internal Set…Beschreibung methods must then be called with an
 * NHibernate session to fill the description properties from reference tables; until then those
 * stay null. Most other properties read straight through BaseValue and return null, or false for
 * KennzeichenStorno, when there is no wrapped value.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Linq;

namespace QUANEDEX.Olump.Data.Classes.Block
{

    public class Dbme05 : IBlock
    {

        /// <summary>
        /// Takes one digit from each of the first four characters, in the order KV, RV, AV, PV, and
        /// ignores anything after the fourth; for example "1021" gives KV 1, RV 0, AV 2, PV 1.
        /// Null, blank or shorter input returns null, which makes IstBeitragsGruppe false.
        /// </summary>
        private static BeitragsGruppen CutBeitragsGruppen(string group)
        {
            if (string.IsNullOrWhiteSpace(group)) return null;

            if (group.Length < 4) return null;

            // A non-digit among the first four characters makes int.Parse throw, and the catch
            // turns that into null instead of a partly filled object.
            try
            {
                return new BeitragsGruppen
                {
                    KV = int.Parse(group.Substring(0, 1)),
                    RV = int.Parse(group.Substring(1, 1)),
                    AV = int.Parse(group.Substring(2, 1)),
                    PV = int.Parse(group.Substring(3, 1)),
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Maps the flag to a fixed German text; any value other than "0", "1" or "2", null
        /// included, falls through the switch and yields null.
        /// </summary>
        private static string BezeichnungMidi(string value)
        {
            string description = null;
            try
            {
                switch (value)
                {
                    case "0":
                        description = "Kein Arbeitsentgelt innerhalb der Grenzen des § 20 Abs. 2 SGB IV/Verzicht";
                        break;
                    case "1":
                        description = "Arbeitsentgelt durchgehend innerhalb der Grenzen des § 20 Abs. 2 SGB IV";
                        break;
                    case "2":
                        description = "Arbeitsentgelt sowohl innerhalb als auch außerhalb der Grenzen des § 20 Abs. 2 SGB IV";
                        break;
                }
            }
            catch
            {
                description = null;
            }
            return description;
        }

        /// <summary>
        /// Only called from the constructor with the version computed from this same key, and that
        /// version is five or nine only when the trimmed key has exactly that many digits, so
        /// Substring and int.Parse stay within range in those two branches.
        /// </summary>
        private static TaetigkeitsSchluesselElemente CutTaetigkeitsSchluessel(string key, TaetigkeitsSchluesselArt version)
        {
            TaetigkeitsSchluesselElemente ok = null;

            var trimmedKey = key?.Trim();

            switch (version)
            {
                // Five digits: the first three form A, the fourth and fifth B1 and B2, so "12345"
                // gives A "123", B1 4, B2 5, leaving B3 and B4 null.
                case TaetigkeitsSchluesselArt.FuenfZeichenSchluessel:
                    ok = new TaetigkeitsSchluesselElemente
                    {
                        A = trimmedKey.Substring(0, 3),
                        B1 = int.Parse(trimmedKey.Substring(3, 1)),
                        B2 = int.Parse(trimmedKey.Substring(4, 1)),
                    };
                    break;
                // Nine digits: the first five form A and each later digit one B part, so
                // "123456789" gives A "12345", B1 6, B2 7, B3 8, B4 9.
                case TaetigkeitsSchluesselArt.NeunZeichenSchluessel:
                    ok = new TaetigkeitsSchluesselElemente
                    {
                        A = trimmedKey.Substring(0, 5),
                        B1 = int.Parse(trimmedKey.Substring(5, 1)),
                        B2 = int.Parse(trimmedKey.Substring(6, 1)),
                        B3 = int.Parse(trimmedKey.Substring(7, 1)),
                        B4 = int.Parse(trimmedKey.Substring(8, 1)),
                    };
                    break;
                // For Keine and Ungueltig an empty, non-null object is returned, so
                // IstTaetigkeitsSchluessel is still true, A reads as null and B1 and B2 as 0, and
                // the description lookup matches neither of its branches and sets nothing.
                default:
                    ok = new TaetigkeitsSchluesselElemente();
                    break;
            }

            return ok;
        }

        /// <summary>
        /// Holds one parsed digit per group letter; only CutBeitragsGruppen creates it.
        /// </summary>
        private class BeitragsGruppen
        {
            public int KV { get; set; }
            public int RV { get; set; }
            public int PV { get; set; }
            public int AV { get; set; }
        }

        /// <summary>
        /// A keeps the leading digits as a string so leading zeros survive; B3 and B4 stay null
        /// unless the key had nine digits.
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
        /// True only when the constructor could parse the group string; it gates the four group
        /// accessors and SetBeitragsGruppenBeschreibung.
        /// </summary>
        internal bool IstBeitragsGruppe => this.BeitragsGruppenSchluessel != null;

        internal bool IstTaetigkeitsSchluessel => this.TaetigkeitsSchluesselSchluessel != null;
        private BeitragsGruppen BeitragsGruppenSchluessel { get; set; }

        private TaetigkeitsSchluesselElemente TaetigkeitsSchluesselSchluessel { get; set; }

        private SocialInsurance.Germany.Messages.Pocos.DBME05 BaseValue { get; set; }

        public Dbme05(SocialInsurance.Germany.Messages.Pocos.DBME05 value)
        {
            this.BaseValue = value;

            // With a null value the constructor stops here, so ZeitraumEnde and both parsed keys
            // stay null and every property falls back to its empty result.
            if (!IsBlock) return;

            // ZeitraumEnde is computed once and stored, whereas ZeitraumBeginn converts ZRBG again
            // on every read.
            this.ZeitraumEnde = Utils.GetDateFromLocalDate(this.BaseValue.ZREN);

            // Both cut calls read properties that go through BaseValue, so it has to be assigned
            // before them.
            BeitragsGruppenSchluessel = CutBeitragsGruppen(this.BeitragsGruppe);

            TaetigkeitsSchluesselSchluessel = CutTaetigkeitsSchluessel(this.TaetigkeitsSchluessel, this.TaetigkeitsSchluesselVersion);
        }

        /// <summary>
        /// Looks up each parsed digit as Schluessel in its own reference table, one query per
        /// table, and keeps the Bezeichnung of the lowest-Id match, or null when nothing matches.
        /// Without a parsed group or a session it returns at once and leaves earlier descriptions
        /// untouched.
        /// </summary>
        internal void SetBeitragsGruppenBeschreibung(ISession session)
        {
            if ((!IstBeitragsGruppe) || (session == null)) return;

            this.BeitragsGruppeKVBeschreibung = session
                .Query<Quanedex.Entities.StandardKrankenversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.KV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

            this.BeitragsGruppeRVBeschreibung = session
                .Query<Quanedex.Entities.StandardRentenversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.RV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

            this.BeitragsGruppeAVBeschreibung = session
                .Query<Quanedex.Entities.StandardArbeitslosenversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.AV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

            this.BeitragsGruppePVBeschreibung = session
                .Query<Quanedex.Entities.StandardPflegeversicherungBeitragsgruppe>()
                .Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.PV)
                .OrderBy(x => x.Id)
                .Select(x => x.Bezeichnung)
                .FirstOrDefault();

        }

        /// <summary>
        /// Chooses the reference tables by key version; for Keine and Ungueltig neither branch
        /// runs, so all descriptions keep their current values.
        /// </summary>
        internal void SetTaetigkeitsSchluesselBeschreibung(ISession session)
        {
            if ((!IstTaetigkeitsSchluessel) || (session == null)) return;

            if (this.TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.FuenfZeichenSchluessel)
            {
                // In the five-digit form A is matched on Schluessel with the lowest Id winning on
                // duplicates, while B1 and B2 are matched directly on Id.
                this.TaetigkeitsSchluesselDescriptionA = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluesselA>()
                    .Where(x => x.Schluessel == this.TaetigkeitsSchluesselSchluessel.A)
                    .OrderBy(x => x.Id)
                    .Select(x => x.Bezeichnung)
                    .FirstOrDefault();


                this.TaetigkeitsSchluesselDescriptionB1 = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluesselB1>()
                    .Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B1)
                    .Select(x => x.Bezeichnung)
                    .FirstOrDefault();


                this.TaetigkeitsSchluesselDescriptionB2 = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluesselB2>()
                    .Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B2)
                    .Select(x => x.Bezeichnung)
                    .FirstOrDefault();

            }
            else if (this.TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.NeunZeichenSchluessel)
            {
                // In the nine-digit form A is matched against KldB2010 and its Berufsbezeichnung
                // taken, and B1 to B4 are looked up by Id in tables 6 to 9 for their Klartext.
                this.TaetigkeitsSchluesselDescriptionA = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluesselLfdNr>()
                    .Where(x => x.KldB2010 == this.TaetigkeitsSchluesselSchluessel.A)
                    .OrderBy(x => x.Id)
                    .Select(x => x.Berufsbezeichnung)
                    .FirstOrDefault();


                this.TaetigkeitsSchluesselDescriptionB1 = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluessel6>()
                    .Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B1)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();


                this.TaetigkeitsSchluesselDescriptionB2 = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluessel7>()
                    .Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B2)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();

                // B3 and B4 always hold values in this branch, because the nine-digit parse sets
                // both, so .Value cannot meet null here.
                this.TaetigkeitsSchluesselDescriptionB3 = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluessel8>()
                    .Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B3.Value)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();


                this.TaetigkeitsSchluesselDescriptionB4 = session
                    .Query<Quanedex.Entities.MeldungTaetigkeitsschluessel9>()
                    .Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B4.Value)
                    .Select(x => x.Klartext)
                    .FirstOrDefault();

            }
        }

        public bool IsBlock { get { return this.BaseValue != null; } }

        /// <summary>
        /// Kennung Detailgruppe
        /// </summary>
        public string Kennung { get { return IsBlock ? this.BaseValue.KE : null; } }

        /// <summary>
        /// Reads as false rather than null when there is no wrapped value.
        /// </summary>
        public bool KennzeichenStorno { get { return IsBlock ? this.BaseValue.KENNZST : false; } }

        public string KennzeichenMidijob { get { return IsBlock ? this.BaseValue.KENNZMIDI : null; } }

        /// <summary>
        /// Derived from the same KENNZMIDI value as KennzeichenMidijob, passed through
        /// BezeichnungMidi.
        /// </summary>
        public string BezeichnungMidijob { get { return IsBlock ? BezeichnungMidi(this.BaseValue.KENNZMIDI) : null; } }

        /// <summary>
        /// The ZRBG date becomes a DateTime at midnight with unspecified kind.
        /// </summary>
        public DateTime? ZeitraumBeginn { get { return IsBlock ? this.BaseValue.ZRBG.AtMidnight().ToDateTimeUnspecified() : (DateTime?)null; } }

        public DateTime? ZeitraumEnde { get; private set; }

        public int? AnzahlTageKurzfristigBeschaeftigte { get { return IsBlock ? this.BaseValue.ZLTG : (int?)null; } }

        public string WaehrungsKennzeichen { get { return IsBlock ? this.BaseValue.WG : null; } }

        public int? Entgelt { get { return IsBlock ? this.BaseValue.EG : (int?)null; } }

        public string BeitragsGruppe { get { return IsBlock ? this.BaseValue.BYGR : null; } }

        /// <summary>
        /// These four read null whenever the group string could not be parsed, even when the block
        /// itself exists.
        /// </summary>
        public int? BeitragsGruppeKV { get { return IstBeitragsGruppe ? this.BeitragsGruppenSchluessel.KV : (int?)null; } }

        public int? BeitragsGruppeRV { get { return IstBeitragsGruppe ? this.BeitragsGruppenSchluessel.RV : (int?)null; } }

        public int? BeitragsGruppeAV { get { return IstBeitragsGruppe ? this.BeitragsGruppenSchluessel.AV : (int?)null; } }

        public int? BeitragsGruppePV { get { return IstBeitragsGruppe ? this.BeitragsGruppenSchluessel.PV : (int?)null; } }

        /// <summary>
        /// The four group descriptions stay null until SetBeitragsGruppenBeschreibung runs with a
        /// session and finds matches.
        /// </summary>
        public string BeitragsGruppeKVBeschreibung { get; private set; }

        public string BeitragsGruppeRVBeschreibung { get; private set; }

        public string BeitragsGruppeAVBeschreibung { get; private set; }

        public string BeitragsGruppePVBeschreibung { get; private set; }

        public string TaetigkeitsSchluessel { get { return IsBlock ? this.BaseValue.TTSC : null; } }

        /// <summary>
        /// Recomputed on every read from the trimmed key: null gives Keine, exactly five or exactly
        /// nine characters that are all digits give the matching version, and anything else, such
        /// as "" or "12A45", gives Ungueltig. This result drives the parsing, the lookups and the
        /// labels alike.
        /// </summary>
        public TaetigkeitsSchluesselArt TaetigkeitsSchluesselVersion
        {
            get
            {
                if (this.TaetigkeitsSchluessel == null) return TaetigkeitsSchluesselArt.Keine;

                if (this.TaetigkeitsSchluessel.Trim().Length == 5)
                {
                    if (this.TaetigkeitsSchluessel.Trim().ToCharArray().All(x => char.IsDigit(x)))
                    {
                        return TaetigkeitsSchluesselArt.FuenfZeichenSchluessel;
                    }
                }

                if (this.TaetigkeitsSchluessel.Trim().Length == 9)
                {
                    if (this.TaetigkeitsSchluessel.Trim().ToCharArray().All(x => char.IsDigit(x)))
                    {
                        return TaetigkeitsSchluesselArt.NeunZeichenSchluessel;
                    }
                }

                return TaetigkeitsSchluesselArt.Ungueltig;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, for Ungueltig and Keine; otherwise the enum value
        /// minus two indexes the arguments, so their order must follow the numeric order of the two
        /// valid versions in TaetigkeitsSchluesselArt.
        /// </summary>
        private string GetTaetigkeitsSchluesselLabel(params string[] labelsForVersions)
        {
            if (this.TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Ungueltig) return string.Empty;

            if (this.TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Keine) return string.Empty;

            var index = (int)this.TaetigkeitsSchluesselVersion - 2;

            return labelsForVersions[index];
        }

        /// <summary>
        /// Each label passes the short code first and the longer text second, in the order
        /// GetTaetigkeitsSchluesselLabel indexes them.
        /// </summary>
        public string TaetigkeitsSchluesselLabelA { get { return GetTaetigkeitsSchluesselLabel("A", "Ausgeübte Tätigkeit"); } }

        public string TaetigkeitsSchluesselLabelB1 { get { return GetTaetigkeitsSchluesselLabel("B1", "Höchst. Schulabschl."); } }

        public string TaetigkeitsSchluesselLabelB2 { get { return GetTaetigkeitsSchluesselLabel("B2", "Höchst. berufl. Abschl."); } }

        public string TaetigkeitsSchluesselLabelB3 { get { return GetTaetigkeitsSchluesselLabel("B3", "AN-Überlassung"); } }

        public string TaetigkeitsSchluesselLabelB4 { get { return GetTaetigkeitsSchluesselLabel("B4", "Vertragsform"); } }

        /// <summary>
        /// These stay null until SetTaetigkeitsSchluesselBeschreibung runs; B3 and B4 descriptions
        /// are only ever filled for nine-digit keys.
        /// </summary>
        public string TaetigkeitsSchluesselDescriptionA { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB1 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB2 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB3 { get; private set; }

        public string TaetigkeitsSchluesselDescriptionB4 { get; private set; }

        public string TaetigkeitsSchluesselA { get { return IstTaetigkeitsSchluessel ? this.TaetigkeitsSchluesselSchluessel.A : null; } }

        public int? TaetigkeitsSchluesselB1 { get { return IstTaetigkeitsSchluessel ? this.TaetigkeitsSchluesselSchluessel.B1 : (int?)null; } }

        public int? TaetigkeitsSchluesselB2 { get { return IstTaetigkeitsSchluessel ? this.TaetigkeitsSchluesselSchluessel.B2 : (int?)null; } }

        /// <summary>
        /// Null for five-digit keys, since only the nine-digit parse sets B3 and B4.
        /// </summary>
        public int? TaetigkeitsSchluesselB3 { get { return IstTaetigkeitsSchluessel ? this.TaetigkeitsSchluesselSchluessel.B3 : (int?)null; } }

        public int? TaetigkeitsSchluesselB4 { get { return IstTaetigkeitsSchluessel ? this.TaetigkeitsSchluesselSchluessel.B4 : (int?)null; } }

        public string KennzeichenBetriebsStaette { get { return IsBlock ? this.BaseValue.KENNZRK : null; } }

        public bool? KennzeichenMehrfachBeschaeftigter { get { return IsBlock ? this.BaseValue.KENNZMF : (bool?)null; } }

        public bool? KennzeichenSaisonarbeitnehmer { get { return IsBlock ? this.BaseValue.KENNZSAN : (bool?)null; } }

        public int? EntgeltRentenberechnugMidijob { get { return IsBlock ? this.BaseValue.EGRB : (int?)null; } }
    }
}
