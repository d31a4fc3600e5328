/*
 * Wraps a DBKS object that the constructor classifies by its KENNZKS code as a DBKSS (code S) or a
 * DBKSK (code K) instance. Classification happens once, at construction. The Knappschaft
 * properties read BaseValueK and the See properties read BaseValueS. Each property returns null
 * when its side was not chosen.
 */
using System;
using Quanedex.SocialInsurance.Germany.Messages;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class Dbks : IBlock
    {
        private SocialInsurance.Germany.Messages.Pocos.DBKS BaseValue { get; set; }
        /// <summary>
        /// Set only when KENNZKS is K and the runtime object really is a DBKSK; otherwise it stays
        /// null.
        /// </summary>
        private SocialInsurance.Germany.Messages.Pocos.DBKSK BaseValueK { get; set; }
        private SocialInsurance.Germany.Messages.Pocos.DBKSS BaseValueS { get; set; }

        public Dbks(SocialInsurance.Germany.Messages.Pocos.DBKS value)
        {
            BaseValue = value;

            if (BaseValue == null)
                return;

            // The comparison ignores case, so "s" and "S" both select the sea branch. Any other
            // code leaves both typed references null and IsBlock false.
            if (value.KENNZKS.Equals("S", StringComparison.OrdinalIgnoreCase))
            {
                BaseValueS = value as SocialInsurance.Germany.Messages.Pocos.DBKSS;
            }
            else if (value.KENNZKS.Equals("K", StringComparison.OrdinalIgnoreCase))
            {
                BaseValueK = value as SocialInsurance.Germany.Messages.Pocos.DBKSK;
            }
        }

        /// <summary>
        /// Depends on the typed references, not on BaseValue. A DBKS with an unknown KENNZKS, or
        /// one whose runtime type does not match its code, counts as no block even though BaseValue
        /// is set.
        /// </summary>
        public bool   IsBlock                      => BaseValueK != null || BaseValueS != null;

        public bool   IstKnappschaft               => BaseValueK != null;

        public bool   IstSee                       => BaseValueS != null;

        public string Kennung                      => IsBlock ? BaseValue.KE : null;

        public string KennzeichenKnappschaftSee    => IsBlock ? BaseValue.KENNZKS : null;

        public string AbkehrgrundKnappschaft       => IstKnappschaft ? BaseValueK.ABKGDKNV : null;

        public string AusbildungstandKnappschaft   => IstKnappschaft ? BaseValueK.AUSBKNV : null;

        public string BezugBermannspraemieKnappschaft => IstKnappschaft ? BaseValueK.BPUT : null;

        public DateTime? BeschaeftigungsendeKnappschaft    => IstKnappschaft ? Utils.GetDateFromLocalDate(BaseValueK.ENDEVS) : (DateTime?) null;

        public string TaetigkeitsschluesselKnappschaft  => IstKnappschaft ? BaseValueK.TTSCKNV : null;

        public string RvBefreiungSee => IstSee ? BaseValueS.AQRVB : null;

        public int? BerufsgruppeSee => IstSee ? BaseValueS.BGR : (int?) null;

        public int? FahrzeuggruppenSee => IstSee ? BaseValueS.FGR : (int?) null;

        public int? PatenteSee => IstSee ? BaseValueS.PAT : (int?) null;

        public int? VersicherungsartenSee => IstSee ? BaseValueS.VA : (int?) null;

        public int? NummerSee => IstSee ? BaseValueS.VKNR : (int?) null;
    }
}
