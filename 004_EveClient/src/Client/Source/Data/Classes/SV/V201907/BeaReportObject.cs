/*
 * Builds the 201907 BEA report object: its internal constructor, which ReportObjectBase.Create
 * invokes by reflection, maps the communication record (KommunikationV02, else KommunikationV04)
 * and turns the message's records into V201907 BeaReport rows, setting HasMessages when at least
 * one is built.
 */
using Quanedex.Entities;
using Eve.MeldeDaten;
using NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace QUANEDEX.Olump.Data.Classes.SV.V201907
{
    public class BeaReportObject : ReportObjectBase
    {
        internal BeaReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages) : base(meldeDaten, messages.IstTest)
        {
            var pocos = messages.Message.KommunikationV02 ?? (SocialInsurance.Germany.Messages.Pocos.IDatensatz)messages.Message.KommunikationV04;
            Communicator = new Record.DskoMapper(pocos);
            // For a BEA batch, passing GetType() makes the builder match BeaTargets[201907], so
            // each report is a V201907.BeaReport and the Cast holds.
            Messages = GetReport(session, messages.Message, GetType()).Cast<BeaReport>().ToList();
            HasMessages = Messages != null && Messages.Count > 0;
        }
        public Record.DskoMapper Communicator { get; private set; }
        public IReadOnlyCollection<BeaReport> Messages { get; private set; }
    }
}
