using System;
using System.Collections.Generic;

using Quanedex.Entities;

using Eve.Uebertragung.Dsrv.Messages;
using Eve.Uebertragung.Gkv;

using ExtraStandard;
using ExtraStandard.DrvKomServer;
using ExtraStandard.Extra14;

using NHibernate;

namespace Eve.Uebertragung.Dsrv
{
    /// <summary>
    /// Sendet Sozialversicherungsmeldungen Extra-konform via DataTransfer.
    /// </summary>
    public class DsrvTransferMethodHandlerSofortmeldung : DsrvTransferMethodHandler
    {
        /// <summary>
        /// Fuellt eine neue Instanz von der Klasse <see cref="DsrvTransferMethodHandlerSofortmeldung"/>.
        /// </summary>
        /// <param name="app">
        /// Die aktuelle <see cref="EveMain"/> -Instanz.
        /// </param>
        /// <param name="session">
        /// Die von der Datenschicht benutzte Nhibernate-<see cref="ISession"/>.
        /// </param>
        public DsrvTransferMethodHandlerSofortmeldung(EveMain app, ISession session)
            : base(app, session)
        {
        }

        /// <inheritdoc/>
        protected override bool ShouldQueryFilterByResponseId => true;

        /// <inheritdoc/>
        protected override byte[] CreateRequestData(IReadOnlyCollection<TransmissionInfo> transmissionInfos)
        {
            return new DsrvMessageDataSupplySofortmeldung(this).Create(transmissionInfos);
        }

        /// <inheritdoc/>
        protected override Uri GetDsrvUri(ExtraSvMeldung.ExtraSvStep step, bool isTest)
        {
            return ExtraSvMeldung.ExtraSvKonfig.GetUriDsrv(step, isTest);
        }

        /// <inheritdoc />
        protected override DsrvMessageDataRequest CreateDataRequest()
        {
            return new DsrvMessageDataRequest(this, ExtraTransportProcedure.Deuev, "http://www.extra-standard.de/profile/DEUEV/1.4");
        }

        /// <inheritdoc />
        protected override DsrvMessageDataAcknowledge CreateDataAcknowledge()
        {
            return new DsrvMessageDataAcknowledge(this, ExtraTransportProcedure.Deuev, "http://www.extra-standard.de/profile/DEUEV/1.4");
        }
    }
}
