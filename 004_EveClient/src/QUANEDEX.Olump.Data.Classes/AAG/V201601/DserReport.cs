using NHibernate;
using QUANEDEX.Olump.Data.Classes.Record;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.AAG.V201601
{
    /// <summary>
    /// Die Druckdaten eines Erstattungsantrags (Datensatz DSER04).
    /// </summary>
    public class DserReport : DserReportBase<Dser04>
    {
        public DserReport(ISession session, DSER04 message)
            : base(session, message.KE, message.DSID, message.VSNR, new Dser04(message, session))
        {
        }
    }
}
