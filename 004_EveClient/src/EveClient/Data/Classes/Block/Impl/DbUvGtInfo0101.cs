using static SocialInsurance.Germany.Messages.Pocos.UV.DSLN0101;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class DbUvGtInfo0101
    {
        private UVInfo BaseValue { get; }

        public DbUvGtInfo0101(UVInfo info)
        {
            BaseValue = info;
        }

        /// <summary>
        /// BETRIEBSNUMMER DER GEFAHRENSTELLE
        /// </summary>
        public string BetriebsnummerGefahrenstelle => BaseValue.BBNRGT;

        /// <summary>
        /// KENNUNG DER GEFAHRENSTELLE
        /// </summary>
        public string KennungGefahrenstelle => BaseValue.GTST;

        /// <summary>
        /// ANZAHL DER VERSICHERTEN BEI DER GEFAHRENSTELLE
        /// </summary>
        public int AnzahlVersicherteGefahrenstelle => BaseValue.ANZVERSGTST;

        /// <summary>
        /// SUMME DER ARBEITSSTUNDEN BEI DER GEFAHRENSTELLE IM MONAT
        /// </summary>
        public long SummeStundenGefahrenstelle => BaseValue.ARBSTDSUMM;

        /// <summary>
        /// SUMME DES ENTGELTES BEI DER GEFAHRENSTELLE
        /// </summary>
        public long SummeEntgeltGefahrenstelle => BaseValue.UVEGSUMM;
    }
}
