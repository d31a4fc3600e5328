/*
 * Collects the BnaReport entries of one message together with its communication record. The
 * constructor uses KommunikationV02 when it is present and otherwise KommunikationV04, then wraps
 * the chosen record in DskoMapper. It next asks the base class for the message's reports and casts
 * each one to BnaReport.
 */
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes.Record;
using Eve.MeldeDaten;
using NHibernate;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.SV.V201801
{
	public class BnaReportObject : ReportObjectBase
	{
		internal BnaReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
			: base(meldeDaten, messages.IstTest)
		{
			IDatensatz communicator;
			if (messages.Message.KommunikationV02 != null)
			{
				communicator = messages.Message.KommunikationV02;
			}
			else
			{
				communicator = messages.Message.KommunikationV04;
			}

			this.Communicator = new DskoMapper(communicator);

			// Each returned element must be a BnaReport, because Cast throws otherwise.
			this.Messages = this.GetReport(session, messages.Message, this.GetType()).Cast<BnaReport>().ToList();
			// HasMessages is true only when at least one report came back.
			this.HasMessages = this.Messages != null && this.Messages.Count > 0;
		}

		public DskoMapper Communicator { get; }

		public IReadOnlyCollection<BnaReport> Messages { get; }
	}
}
