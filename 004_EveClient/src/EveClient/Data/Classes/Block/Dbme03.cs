/*
 * Wraps one parsed DBME03 data block for display, returning null or false from its getters when no
 * block was supplied. The constructor fixes the end date and splits the raw contribution-group and
 * activity-key strings into digit parts once. Those parts feed the numeric getters. Callers then
 * pass an NHibernate session to the two Set…Beschreibung methods to fill the description texts
 * from lookup tables. Until those methods run, every description property stays null.
 */
using System;
using System.Linq;
using Quanedex.Entities;
using NHibernate.Linq;
using NodaTime;

namespace QUANEDEX.Olump.Data.Classes.Block
{
   public class Dbme03 : IBlock
   {
      /// <summary>
      /// Splits the first four characters into one digit each. Any characters after the fourth are
      /// ignored, so "1021x" gives KV 1, RV 0, AV 2 and PV 1.
      /// </summary>
      private static BeitragsGruppen CutBeitragsGruppen(string group)
      {
         if (string.IsNullOrWhiteSpace(group))
         {
            return null;
         }

         // A string shorter than four characters would make Substring throw, so it is rejected
         // here instead.
         if (group.Length < 4)
         {
            return null;
         }

         // Int32.Parse on a non-digit character such as "A" throws, and the catch turns that into
         // null. So IstBeitragsGruppe becomes false rather than the constructor failing.
         try
         {
            return new BeitragsGruppen
            {
               KV = Int32.Parse(group.Substring(0, 1)),
               RV = Int32.Parse(group.Substring(1, 1)),
               AV = Int32.Parse(group.Substring(2, 1)),
               PV = Int32.Parse(group.Substring(3, 1)),
            };
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// The two sized cases assume the version was computed from the same key, which checks
      /// trimmed length and that every character is a digit. That check keeps Substring and Parse
      /// from throwing here.
      /// </summary>
      private static TaetigkeitsSchluesselElemente CutTaetigkeitsSchluessel(string key, TaetigkeitsSchluesselArt version)
      {
         TaetigkeitsSchluesselElemente r = null;
         var s = key == null ? null : key.Trim();

         switch (version)
         {
            // "12345" gives A "123", B1 4 and B2 5. B3 and B4 stay null.
            case TaetigkeitsSchluesselArt.FuenfZeichenSchluessel:
               r = new TaetigkeitsSchluesselElemente
               {
                  A = s.Substring(0, 3),
                  B1 = Int32.Parse(s.Substring(3, 1)),
                  B2 = Int32.Parse(s.Substring(4, 1)),
               };

               break;

            // "123456789" gives A "12345", B1 6, B2 7, B3 8 and B4 9.
            case TaetigkeitsSchluesselArt.NeunZeichenSchluessel:
               r = new TaetigkeitsSchluesselElemente
               {
                  A = s.Substring(0, 5),
                  B1 = Int32.Parse(s.Substring(5, 1)),
                  B2 = Int32.Parse(s.Substring(6, 1)),
                  B3 = Int32.Parse(s.Substring(7, 1)),
                  B4 = Int32.Parse(s.Substring(8, 1)),
               };

               break;

            // For Keine and Ungueltig an empty, non-null object is returned.
            // IstTaetigkeitsSchluessel is therefore true for any constructed block, with A null
            // and B1 and B2 reading 0.
            default:
               r = new TaetigkeitsSchluesselElemente();
               break;
         }

         return r;
      }

      internal bool IstBeitragsGruppe { get { return BeitragsGruppenSchluessel != null; } }

      internal bool IstTaetigkeitsSchluessel { get { return TaetigkeitsSchluesselSchluessel != null; } }

      private BeitragsGruppen BeitragsGruppenSchluessel { get; set; }

      private TaetigkeitsSchluesselElemente TaetigkeitsSchluesselSchluessel { get; set; }

      private SocialInsurance.Germany.Messages.Pocos.DBME03 BaseValue { get; set; }

      /// <summary>
      /// A null value leaves every derived field unset. ZeitraumEnde and both split keys stay null.
      /// </summary>
      public Dbme03(SocialInsurance.Germany.Messages.Pocos.DBME03 value)
      {
         BaseValue = value;

         if (!IsBlock)
         {
            return;
         }

         // BaseValue must already be assigned, because BeitragsGruppe, TaetigkeitsSchluessel and
         // the version getter all read from it.
         ZeitraumEnde = Utils.GetDateFromLocalDate(BaseValue.ZREN);
         BeitragsGruppenSchluessel = CutBeitragsGruppen(this.BeitragsGruppe);
         TaetigkeitsSchluesselSchluessel = CutTaetigkeitsSchluessel(this.TaetigkeitsSchluessel, this.TaetigkeitsSchluesselVersion);
      }

      /// <summary>
      /// Sends one query per branch of social insurance. OrderBy Id with FirstOrDefault picks the
      /// lowest-Id row when several rows share a key, and gives null when none match.
      /// </summary>
      internal void SetBeitragsGruppenBeschreibung(NHibernate.ISession session)
      {
         if (!this.IstBeitragsGruppe || session == null)
         {
            return;
         }

         this.BeitragsGruppeKVBeschreibung = session.Query<StandardKrankenversicherungBeitragsgruppe>().Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.KV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
         this.BeitragsGruppeRVBeschreibung = session.Query<StandardRentenversicherungBeitragsgruppe>().Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.RV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
         this.BeitragsGruppeAVBeschreibung = session.Query<StandardArbeitslosenversicherungBeitragsgruppe>().Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.AV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
         this.BeitragsGruppePVBeschreibung = session.Query<StandardPflegeversicherungBeitragsgruppe>().Where(x => x.Schluessel == this.BeitragsGruppenSchluessel.PV).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
      }

      /// <summary>
      /// The version is checked again so that lookups run only for a well-formed key. For the empty
      /// object built from Keine or Ungueltig, every description stays null.
      /// </summary>
      internal void SetTaetigkeitsSchluesselBeschreibung(NHibernate.ISession session)
      {
         if (!this.IstTaetigkeitsSchluessel || session == null)
         {
            return;
         }

         if (this.TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.FuenfZeichenSchluessel)
         {
            // In the five-character form, A is matched on Schluessel, while B1 and B2 are matched
            // directly on the table Id. DescriptionB3 and DescriptionB4 are left null.
            this.TaetigkeitsSchluesselDescriptionA = session.Query<MeldungTaetigkeitsschluesselA>().Where(x => x.Schluessel == this.TaetigkeitsSchluesselSchluessel.A).OrderBy(x => x.Id).Select(x => x.Bezeichnung).FirstOrDefault();
            this.TaetigkeitsSchluesselDescriptionB1 = session.Query<MeldungTaetigkeitsschluesselB1>().Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B1).Select(x => x.Bezeichnung).FirstOrDefault();
            this.TaetigkeitsSchluesselDescriptionB2 = session.Query<MeldungTaetigkeitsschluesselB2>().Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B2).Select(x => x.Bezeichnung).FirstOrDefault();
         }
         else if (this.TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.NeunZeichenSchluessel)
         {
            // In the nine-character form, A is matched against the KldB2010 column. Each of B1 to
            // B4 uses its own table.
            this.TaetigkeitsSchluesselDescriptionA = session.Query<MeldungTaetigkeitsschluesselLfdNr>().Where(x => x.KldB2010 == this.TaetigkeitsSchluesselSchluessel.A).OrderBy(x => x.Id).Select(x => x.Berufsbezeichnung).FirstOrDefault();
            this.TaetigkeitsSchluesselDescriptionB1 = session.Query<MeldungTaetigkeitsschluessel6>().Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B1).Select(x => x.Klartext).FirstOrDefault();
            this.TaetigkeitsSchluesselDescriptionB2 = session.Query<MeldungTaetigkeitsschluessel7>().Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B2).Select(x => x.Klartext).FirstOrDefault();
            // B3.Value cannot fail here, because the nine-character case of
            // CutTaetigkeitsSchluessel always sets B3 and B4.
            this.TaetigkeitsSchluesselDescriptionB3 = session.Query<MeldungTaetigkeitsschluessel8>().Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B3.Value).Select(x => x.Klartext).FirstOrDefault();
            this.TaetigkeitsSchluesselDescriptionB4 = session.Query<MeldungTaetigkeitsschluessel9>().Where(x => x.Id == this.TaetigkeitsSchluesselSchluessel.B4.Value).Select(x => x.Klartext).FirstOrDefault();
         }
      }

      public bool IsBlock { get { return BaseValue != null; } }

      public string Kennung
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.KE;
         }
      }

      /// <summary>
      /// Returns false, not null, when there is no block.
      /// </summary>
      public bool KennzeichenStorno
      {
         get
         {
            if (!IsBlock)
            {
               return false;
            }

            return BaseValue.KENNZST;
         }
      }

      public string KennzeichenGleitzone
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.KENNZGLE;
         }
      }

      /// <summary>
      /// Converted on every read as midnight of the stored date, with DateTimeKind.Unspecified.
      /// ZeitraumEnde, by contrast, is converted once in the constructor through Utils.
      /// </summary>
      public DateTime? ZeitraumBeginn
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.ZRBG.AtMidnight().ToDateTimeUnspecified();
         }
      }

      public DateTime? ZeitraumEnde { get; private set; }

      public int? AnzahlTageKurzfristigBeschaeftigte
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.ZLTG;
         }
      }

      public string WaehrungsKennzeichen
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.WG;
         }
      }

      public int? Entgelt
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.EG;
         }
      }

      public string BeitragsGruppe
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.BYGR;
         }
      }

      /// <summary>
      /// The four BeitragsGruppe getters return null when the raw string was missing, too short or
      /// contained a non-digit.
      /// </summary>
      public int? BeitragsGruppeKV
      {
         get
         {
            if (!IstBeitragsGruppe)
            {
               return null;
            }

            return BeitragsGruppenSchluessel.KV;
         }
      }

      public int? BeitragsGruppeRV
      {
         get
         {
            if (!IstBeitragsGruppe)
            {
               return null;
            }

            return BeitragsGruppenSchluessel.RV;
         }
      }

      public int? BeitragsGruppeAV
      {
         get
         {
            if (!IstBeitragsGruppe)
            {
               return null;
            }

            return BeitragsGruppenSchluessel.AV;
         }
      }

      public int? BeitragsGruppePV
      {
         get
         {
            if (!IstBeitragsGruppe)
            {
               return null;
            }

            return BeitragsGruppenSchluessel.PV;
         }
      }

      public string BeitragsGruppeKVBeschreibung { get; private set; }

      public string BeitragsGruppeRVBeschreibung { get; private set; }

      public string BeitragsGruppeAVBeschreibung { get; private set; }

      public string BeitragsGruppePVBeschreibung { get; private set; }

      public string TaetigkeitsSchluessel
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.TTSC;
         }
      }

      /// <summary>
      /// Recomputed on every access from the trimmed raw key. Surrounding spaces are ignored, but
      /// any non-digit character, or a length other than 5 or 9, gives Ungueltig.
      /// </summary>
      public TaetigkeitsSchluesselArt TaetigkeitsSchluesselVersion
      {
         get
         {
            if (TaetigkeitsSchluessel == null)
            {
               return TaetigkeitsSchluesselArt.Keine;
            }

            if (TaetigkeitsSchluessel.Trim().Length == 5)
            {
               if (TaetigkeitsSchluessel.Trim().ToCharArray().All(x => Char.IsDigit(x)))
               {
                  return TaetigkeitsSchluesselArt.FuenfZeichenSchluessel;
               }
            }

            if (TaetigkeitsSchluessel.Trim().Length == 9)
            {
               if (TaetigkeitsSchluessel.Trim().ToCharArray().All(x => Char.IsDigit(x)))
               {
                  return TaetigkeitsSchluesselArt.NeunZeichenSchluessel;
               }
            }

            return TaetigkeitsSchluesselArt.Ungueltig;
         }
      }

      /// <summary>
      /// Takes one label per well-formed key version. The empty string comes back for a missing or
      /// invalid key.
      /// </summary>
      private string GetTaetigkeitsSchluesselLabel(params string[] labelsForVersions)
      {
         if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Ungueltig)
         {
            return String.Empty;
         }

         if (TaetigkeitsSchluesselVersion == TaetigkeitsSchluesselArt.Keine)
         {
            return String.Empty;
         }

         // The index depends on the enum's underlying numbers. The version with value 2 selects
         // the first argument and value 3 selects the second, so any further version value would
         // index past the two labels.
         var index = (int)TaetigkeitsSchluesselVersion - 2;
         return labelsForVersions[index];
      }

      /// <summary>
      /// Each label property passes two alternatives, chosen by the current key version.
      /// </summary>
      public string TaetigkeitsSchluesselLabelA { get { return GetTaetigkeitsSchluesselLabel("A", "Ausgeübte Tätigkeit"); } }

      public string TaetigkeitsSchluesselLabelB1 { get { return GetTaetigkeitsSchluesselLabel("B1", "Höchst. Schulabschl."); } }

      public string TaetigkeitsSchluesselLabelB2 { get { return GetTaetigkeitsSchluesselLabel("B2", "Höchst. berufl. Abschl."); } }

      public string TaetigkeitsSchluesselLabelB3 { get { return GetTaetigkeitsSchluesselLabel("B3", "AN-Überlassung"); } }

      public string TaetigkeitsSchluesselLabelB4 { get { return GetTaetigkeitsSchluesselLabel("B4", "Vertragsform"); } }

      public string TaetigkeitsSchluesselDescriptionA { get; private set; }

      public string TaetigkeitsSchluesselDescriptionB1 { get; private set; }

      public string TaetigkeitsSchluesselDescriptionB2 { get; private set; }

      public string TaetigkeitsSchluesselDescriptionB3 { get; private set; }

      public string TaetigkeitsSchluesselDescriptionB4 { get; private set; }

      /// <summary>
      /// A is a string because it keeps the leading characters as they are, including any zeros,
      /// instead of parsing them.
      /// </summary>
      public string TaetigkeitsSchluesselA
      {
         get
         {
            if (!IstTaetigkeitsSchluessel)
            {
               return null;
            }

            return TaetigkeitsSchluesselSchluessel.A;
         }
      }

      /// <summary>
      /// The B getters hand the parsed digits through. B3 and B4 are null for a five-character key.
      /// </summary>
      public int? TaetigkeitsSchluesselB1
      {
         get
         {
            if (!IstTaetigkeitsSchluessel)
            {
               return null;
            }

            return TaetigkeitsSchluesselSchluessel.B1;
         }
      }

      public int? TaetigkeitsSchluesselB2
      {
         get
         {
            if (!IstTaetigkeitsSchluessel)
            {
               return null;
            }

            return TaetigkeitsSchluesselSchluessel.B2;
         }
      }

      public int? TaetigkeitsSchluesselB3
      {
         get
         {
            if (!IstTaetigkeitsSchluessel)
            {
               return null;
            }

            return TaetigkeitsSchluesselSchluessel.B3;
         }
      }

      public int? TaetigkeitsSchluesselB4
      {
         get
         {
            if (!IstTaetigkeitsSchluessel)
            {
               return null;
            }

            return TaetigkeitsSchluesselSchluessel.B4;
         }
      }

      public string KennzeichenBetriebsStaette
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.KENNZRK;
         }
      }

      public string KennzeichenMehrfachBeschaeftigter
      {
         get
         {
            if (!IsBlock)
            {
               return null;
            }

            return BaseValue.KENNZMF;
         }
      }

      /// <summary>
      /// Holds one digit each for the KV, RV, AV and PV contribution groups, as produced by
      /// CutBeitragsGruppen.
      /// </summary>
      private class BeitragsGruppen
      {
         public int KV { get; set; }

         public int RV { get; set; }

         public int PV { get; set; }

         public int AV { get; set; }
      }

      /// <summary>
      /// B3 and B4 are nullable because only the nine-character key has them. A, B1 and B2 are
      /// filled in both sized forms.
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
