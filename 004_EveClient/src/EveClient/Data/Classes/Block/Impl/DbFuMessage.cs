using static SocialInsurance.Germany.Messages.Pocos.UV.DBFU;

namespace QUANEDEX.Olump.Data.Classes.Block
{
    public class DbFuMessage
    {
        private DBFUMeldung BaseValue { get; }

        public DbFuMessage(DBFUMeldung message)
        {
            BaseValue = message;
        }

        public string Meldung => BaseValue?.FU;

        /// <summary>
        /// Die Anfrage wurde im Meldedatenbestand gefunden und die Standardfelder wurden gefüllt.
        /// </summary>
        public bool? IstEintragQmDb => BaseValue?.QMDB;
    }
}
