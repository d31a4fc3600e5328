/*
 * Builds a BEA report view from a message: it picks the communication block for the sender
 * mapping, loads the report entries through the base class, and flags whether any entries were
 * found.
 */
using NHibernate;

using Quanedex.Entities;

using Eve.MeldeDaten;

using QUANEDEX.Olump.Data.Classes;
using System.Collections.Generic;
using System.Linq;
using QUANEDEX.Olump.Data.Classes.Record;
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.SV.V201601
{
  public class BeaReportObject : ReportObjectBase
  {
    #region Contructor

    internal BeaReportObject(ISession session, EveMeldeDaten meldeDaten, MessageInfo messages)
      : base(meldeDaten, messages.IstTest)
    {
      // The V02 block is used when present; otherwise the V04 block is passed to the mapper.
      var kommunikationBlock = messages.Message.KommunikationV02 != null
        ? (IDatensatz) messages.Message.KommunikationV02
        : messages.Message.KommunikationV04;

      Communicator = new DskoMapper(kommunikationBlock);
      
      // Cast throws if any entry returned by GetReport is not a BeaReport.
      Messages = GetReport(session, messages.Message, GetType()).Cast<BeaReport>().ToList();

      HasMessages = (Messages != null) && (Messages.Count > 0);
    }

    #endregion
    #region Public Properties

    public DskoMapper Communicator { get; private set; }

    public IReadOnlyCollection<BeaReport> Messages { get; private set; }

    #endregion
  }
}
