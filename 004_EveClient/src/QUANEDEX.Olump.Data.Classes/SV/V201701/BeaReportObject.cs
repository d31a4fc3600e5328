/*
 * Builds the BEA view of one stored message. The communication block goes to a DskoMapper, and
 * each record from the base class GetReport becomes a BeaReport.
 */
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using Quanedex.Global.Information;
using QUANEDEX.Olump.Data.Classes.Record;
using Eve;
using Eve.MeldeDaten;
using NHibernate;

namespace QUANEDEX.Olump.Data.Classes.SV.V201701
{
	public class BeaReportObject : ReportObjectBase
	{
		internal BeaReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
			: base( meldeDaten, messages.IstTest )
		{
			// Uses KommunikationV02 when present, otherwise KommunikationV04.
			Communicator = new DskoMapper(
				messages.Message.KommunikationV02 != null ? (SocialInsurance.Germany.Messages.Pocos.IDatensatz)messages.Message.KommunikationV02 : messages.Message.KommunikationV04
							);
			// Cast throws if GetReport yields anything other than BeaReport.
			Messages = GetReport( session, messages.Message, GetType() ).Cast<BeaReport>().ToList();
			HasMessages = Messages != null && Messages.Count > 0;
		}

		public DskoMapper Communicator { get; private set; }

		public IReadOnlyCollection<BeaReport> Messages { get; private set; }
	}
}
