/*
 * Collects the BNA reports of one message file together with its mapped communication record. The
 * base receives the report data and the file's test flag; the constructor then maps the
 * communication block and loads the reports.
 */
using System.Collections.Generic;
using System.Linq;
using Quanedex.Common.Database;
using Quanedex.Entities;
using Eve.MeldeDaten;
using NHibernate;
using NHibernate.Linq;

namespace QUANEDEX.Olump.Data.Classes.SV.V201601
{
    public class BnaReportObject : ReportObjectBase
    {
        internal BnaReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
            : base(meldeDaten, ((EveFileInfo)messages).IstTest)
        {
            // KommunikationV02 is used when it is not null, otherwise KommunikationV04; the
            // IDatensatz cast gives both operands of ?? one type.
            var com = (SocialInsurance.Germany.Messages.Pocos.IDatensatz)messages.Message.KommunikationV02 ?? messages.Message.KommunikationV04;

            this.Communicator = new QUANEDEX.Olump.Data.Classes.Record.DskoMapper(com);
            // Cast throws if GetReport returns anything other than BnaReport.
            this.Messages = GetReport(session, messages.Message, this.GetType()).Cast<BnaReport>().ToList();
            this.HasMessages = this.Messages != null && this.Messages.Count > 0;
        }

        /// <summary>
        /// Ausgabe der allgemeinen Kommunikationsdaten.
        /// </summary>
        public Record.DskoMapper Communicator { get; private set; }

        public IReadOnlyCollection<BnaReport> Messages { get; private set; }
    }
}
