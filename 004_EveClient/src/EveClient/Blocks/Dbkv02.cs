/*
 * Wraps one DBKV02 record for read-only access and exposes its fields through properties that
 * return null, or false for the cancellation flag, when no record was passed in. Each instance
 * holds only the record given to its constructor, and every getter checks IsBlock before reading
 * it. Two numeric code fields also get a plain-text description, looked up in static tables that
 * are filled once and shared by all instances.
 */
using System;
using System.Collections.Generic;
using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbkv02 : IBlock
    {
        #region Überflüssige Benennungen
        /// <summary>
        /// Maps KvGrund codes 0 to 2 to their text; any other code yields an empty description
        /// rather than an error.
        /// </summary>
        private static Dictionary<int, string> KvGrundBeschreibungen { get; set; }
        private static Dictionary<int, string> KennzeichenGleitzoneBeschreibungen { get; set; }

        /// <summary>
        /// Runs once before the type is first used, so both lookup tables exist before any
        /// description property reads them.
        /// </summary>
        static Dbkv02()
        {
            KvGrundBeschreibungen = new Dictionary<int, string> {
                { 0, "ohne Besonderheiten" },
                { 1, "GKV-Monatsmeldung für unständig Beschäftigte" },
                { 2, "GKV-Monatsmeldung bei nicht vollständigem Sozialausgleich" }
            };
            KennzeichenGleitzoneBeschreibungen = new Dictionary<int, string>
            {
                { 0, "kein Arbeitsentgelt innerhalb der Gleitzone" },
                { 1, "Arbeitsentgelt innerhalb der Gleitzone" },
                { 2, "Arbeitsentgelt innerhalb der Gleitzone mit Verzicht auf die Gleitzonenregelung in der Rentenversicherung" }
            };
        }
        #endregion

        #region Konstruktor

        /// <summary>
        /// May be null; it is set only in the constructor, and IsBlock reads its null state to
        /// decide whether any field is available.
        /// </summary>
        private DBKV02 BaseValue { get; set; }

        /// <summary>
        /// Null is accepted here and makes every property return its empty result instead of
        /// throwing.
        /// </summary>
        public Dbkv02(DBKV02 value)
        {
            BaseValue = value;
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
        /// Ist der Meldung storniert?
        /// </summary>
        public bool Stornierung
        {
            get
            {
                // A missing block returns false, so callers cannot tell "no record" from "not
                // cancelled" through this property alone.
                if (!IsBlock)
                    return false;
                return BaseValue.KENNZST;
            }
        }
        /// <summary>
        /// Sv-Tage.
        /// </summary>
        public int? SvTage
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.SVTG;
            }
        }
        /// <summary>
        /// Krankenversicherung-Grund.
        /// </summary>
        public int? KvGrund
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KVGD;
            }
        }
        /// <summary>
        /// Klartext zu KvGrund.
        /// </summary>
        public string KvGrundBeschreibung
        {
            get
            {
                // Returns an empty string, not null, when there is no block or the code is
                // unknown. For example, KvGrund 1 gives the text for casual workers, while KvGrund
                // 7 or a missing block gives string.Empty. The ContainsKey check stops the indexer
                // from throwing KeyNotFoundException.
                if ((!KvGrund.HasValue) || !KvGrundBeschreibungen.ContainsKey(KvGrund.Value))
                    return string.Empty;
                return KvGrundBeschreibungen[KvGrund.Value];
            }
        }
        /// <summary>
        /// Beginn des Meldezeitraums.
        /// </summary>
        public DateTime? ZeitraumBeginn
        {
            get
            {
                if (!IsBlock)
                    return null;
                // The start date is converted with ToDateTimeUnspecified; a missing block yields
                // null rather than a default date.
                return BaseValue.ZRBGKV.ToDateTimeUnspecified();
            }
        }
        /// <summary>
        /// Ende des Meldezeitraums.
        /// </summary>
        public DateTime? ZeitraumEnde
        {
            get
            {
                if (!IsBlock)
                    return null;
                // Same conversion as ZeitraumBeginn, so the period's start and end are converted
                // the same way.
                return BaseValue.ZRENKV.ToDateTimeUnspecified();
            }
        }
        /// <summary>
        /// Laufendes, beitragspflichtiges Entgelt im Meldezeitraum.
        /// </summary>
        public int? LaufendesEntgelt
        {
            get
            {
                if (!IsBlock)
                    return null;
                // The amount is passed through as the stored integer with no scaling or rounding
                // here; EinmaligesEntgelt and BeitragsbemessungsgrundlageBeiKUG follow the same
                // pattern.
                return BaseValue.LFDEG;
            }
        }
        /// <summary>
        /// Einmalig gezahltes, beitragspflichtiges Entgelt im Meldezeitraum.
        /// </summary>
        public int? EinmaligesEntgelt
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.EZEG;
            }
        }
        /// <summary>
        /// Beitragsbemessungsgrundlage bei Kurzarbeit (KUG) im Meldezeitraum.
        /// </summary>
        public int? BeitragsbemessungsgrundlageBeiKUG
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.BBGRUKUG;
            }
        }
        /// <summary>
        /// Kennzeichen der Gleitzone.
        /// </summary>
        public int? KennzeichenGleitzone
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KENNZGLESV;
            }
        }
        /// <summary>
        /// Klartext zu KennzeichenGleitzone.
        /// </summary>
        public string KennzeichenGleitzoneBeschreibung
        {
            get
            {
                // Same lookup rule as KvGrundBeschreibung. Code 2 gives the text for income in the
                // sliding zone with the pension-insurance waiver, and codes outside 0 to 2 give an
                // empty string.
                if ((!KennzeichenGleitzone.HasValue) || !KennzeichenGleitzoneBeschreibungen.ContainsKey(KennzeichenGleitzone.Value))
                    return string.Empty;
                return KennzeichenGleitzoneBeschreibungen[KennzeichenGleitzone.Value];
            }
        }
        /// <summary>
        /// Regelmäßiges Jahresarbeitsentgelt.
        /// </summary>
        public string RegelmaessigesJahresEntgelt
        {
            get
            {
                if (!IsBlock)
                    return null;
                // This and the following string fields are returned as stored, with no parsing or
                // validation, and are null only when the block is missing.
                return BaseValue.RJEG;
            }
        }
        /// <summary>
        /// Beitragsbemessungsgrundlage bei Altersteilzeit.
        /// </summary>
        public string BeitragsBemessungsGrundlageEntgeltAltersteilzeit
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.BBGRUATG;
            }
        }
        /// <summary>
        /// Beitragsgruppe.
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
        /// Kennzeichen Rechtskreis.
        /// </summary>
        public string KennzRechtskreis
        {
            get
            {
                if (!IsBlock)
                    return null;
                return BaseValue.KENNZRK;
            }
        }
        #endregion
    }
}
