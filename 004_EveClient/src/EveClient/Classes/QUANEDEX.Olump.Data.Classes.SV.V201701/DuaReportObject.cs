/*
 * Builds a report view of one DUA envelope: the constructor maps the envelope's communication
 * record into Communicator, loads its reports through GetReport and sets HasMessages from how many
 * it found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QUANEDEX.Olump.Data.Classes.Record;

using Quanedex.Entities;
using Eve.MeldeDaten;

using NHibernate;

using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.SV.V201701
{
    /// <summary>
    /// DUA Report Object
    /// </summary>
    public class DuaReportObject : ReportObjectBase
    {
        internal DuaReportObject(ISession session, EveMeldeDaten meldeDaten, Eve.MeldeDaten.MessageInfo messages) : base(meldeDaten, messages.IstTest)
        {
            // The V02 record is used when present, otherwise the V04 one.
            IDatensatz kommunikationsMessage = (messages.Message.KommunikationV02 != null) ? (IDatensatz)messages.Message.KommunikationV02 : messages.Message.KommunikationV04;

            Communicator = new DskoMapper(kommunikationsMessage);

            // Each result is cast to DsbdDsmeReport, and ToList forces this at once, so an item of
            // another type throws here.
            Messages = GetReport(session, messages.Message, this.GetType()).Cast<DsbdDsmeReport>().ToList();
            // An empty list gives HasMessages false.
            HasMessages = Messages != null && Messages.Count > 0;
        }

        /// <summary>
        /// The communication partner in this envelope
        /// </summary>
        public DskoMapper Communicator { get; private set; }

        /// <summary>
        /// The messages in this envelope
        /// </summary>
        public IReadOnlyCollection<DsbdDsmeReport> Messages { get; private set; }
    }
}
