using Eve.MeldeDaten;
using NHibernate;
using Quanedex.Entities;

namespace QUANEDEX.Olump.Data.Classes.AAG.V201801
{
    /// <summary>
    /// Die Druckdaten einer AAG-Datei ab 2018: wie 2017, die Anträge als <see cref="DserReport"/>.
    /// </summary>
    public class ReportObject : V201701.ReportObject
    {
        internal ReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
            : base(session, meldeDaten, messages)
        {
        }
    }
}
