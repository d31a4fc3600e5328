using Eve.MeldeDaten;
using NHibernate;
using Quanedex.Entities;

namespace QUANEDEX.Olump.Data.Classes.AAG.V201701
{
    /// <summary>
    /// Die Druckdaten einer AAG-Datei der Version V201701.
    /// </summary>
    public class ReportObject : AagReportObject<DserReport>
    {
        internal ReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
            : base(session, meldeDaten, messages)
        {
        }
    }
}
