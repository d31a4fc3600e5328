/*
 * Builds the DUA report object for one incoming message. It takes KommunikationV02 as the
 * communication record, or KommunikationV04 when V02 is null, and wraps it in DskoMapper. The
 * reports that GetReport yields for this type are cast to DsbdDsmeReport and collected, and
 * HasMessages is true when there is at least one.
 */
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes.Record;
using QUANEDEX.Olump.Data.Classes.SV.V201801;
using QUANEDEX.Olump.Data.Classes.SV.V201907;
using Eve.MeldeDaten;
using NHibernate;

namespace QUANEDEX.Olump.Data.Classes.SV.V201907
{
	public class DuaReportObject : ReportObjectBase
	{
		internal DuaReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
			: base(meldeDaten, messages.IstTest)
		{
			var communicationForm =
				messages.Message.KommunikationV02 as SocialInsurance.Germany.Messages.Pocos.IDatensatz ??
				messages.Message.KommunikationV04;

			Communicator = new DskoMapper(communicationForm);
			Messages = GetReport(session, messages.Message, GetType()).Cast<DsbdDsmeReport>().ToList();
			HasMessages = Messages != null && Messages.Count > 0;
		}

		public DskoMapper Communicator { get; private set; }
		public IReadOnlyCollection<DsbdDsmeReport> Messages { get; private set; }
	}
}
