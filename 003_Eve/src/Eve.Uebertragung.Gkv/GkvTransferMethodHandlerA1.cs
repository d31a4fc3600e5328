using System.Collections.Generic;

using Quanedex.Entities;

using ExtraStandard.Extra14;

using NHibernate;

namespace Eve.Uebertragung.Gkv
{
    using Messages;

    /// <summary>
    /// Sendet A1-Anträge an den GKV-Kommunikationsserver und verarbeitet die Rückmeldungen.
    /// </summary>
    public class GkvTransferMethodHandlerA1 : GkvTransferMethodHandler
    {
        public GkvTransferMethodHandlerA1(EveMain app, ISession session)
            : base(app, session, EveUebertragungsVerfahren.ExtraGkv)
        {
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.A1, ProcessA1S);
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.ErweiterungA1, ProcessA1A);
        }

        protected override TransportRequestType CreateTransportRequest(IEnumerable<TransmissionInfo> transmissionInfos)
        {
            return new GkvMessageDataSupplyA1(this).Create(transmissionInfos);
        }
    }
}
