using System.Collections.Generic;
using System.Linq;
using Eve.MeldeDaten;
using NHibernate;
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes.Record;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.AAG
{
    /// <summary>
    /// Die Druckdaten einer AAG-Datei: der Kommunikationssatz und die Anträge in der Form der Version.
    /// </summary>
    public abstract class AagReportObject<TDserReport> : ReportObjectBase
    {
        internal AagReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
            : base(meldeDaten, messages.IstTest)
        {
            Communicator = new DskoMapper(messages.Message.KommunikationV02 as IDatensatz ?? messages.Message.KommunikationV04);
            Messages = GetReportDser(session, messages.Message, GetType()).Cast<TDserReport>().ToList();
            HasMessages = Messages.Count > 0;
        }

        public DskoMapper Communicator { get; private set; }

        public IReadOnlyCollection<TDserReport> Messages { get; private set; }
    }
}
