using NHibernate;
using QUANEDEX.Olump.Data.Classes.Record;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.AAG.V201701
{
    /// <summary>
    /// Die Druckdaten eines Erstattungsantrags (Datensatz DSER05).
    /// </summary>
    public class DserReport : DserReportBase<Dser05>
    {
        public DserReport(ISession session, DSER05 message)
            : base(session, message.KE, message.DSID, message.VSNR, new Dser05(message, session))
        {
        }
    }
}
