using NHibernate;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace QUANEDEX.Olump.Data.Classes.AAG.V201801
{
    /// <summary>
    /// Die Druckdaten eines Erstattungsantrags (Datensatz DSER05) ab 2018: wie 2017.
    /// </summary>
    public class DserReport : V201701.DserReport
    {
        public DserReport(ISession session, DSER05 message)
            : base(session, message)
        {
        }
    }
}
