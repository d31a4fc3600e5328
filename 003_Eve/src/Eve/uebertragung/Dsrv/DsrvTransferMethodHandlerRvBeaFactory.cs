using Quanedex.Entities;

using NHibernate;

namespace Eve.Uebertragung.Dsrv
{
    /// <summary>
    /// Factory für <see cref="DsrvTransferMethodHandlerRvBea"/>.
    /// </summary>
    public class DsrvTransferMethodHandlerRvBeaFactory : ITransferMethodHandlerFactory
    {
        /// <inheritdoc/>
        public bool CanHandle(EveUebertragungsVerfahren method)
        {
            return method == EveUebertragungsVerfahren.ExtraRvBea || method == EveUebertragungsVerfahren.HttpRvBea;
        }

        /// <inheritdoc/>
        public ITransferMethodHandler CreateHandler(EveMain app, ISession session)
        {
            return new DsrvTransferMethodHandlerRvBea(app, session);
        }

        /// <inheritdoc/>
        public bool CanProcess(EveMeldeDatenVerfahrensKuerzel messageType)
        {
            switch (messageType)
            {
                case EveMeldeDatenVerfahrensKuerzel.meVA1A:
                case EveMeldeDatenVerfahrensKuerzel.meVA1S:
                case EveMeldeDatenVerfahrensKuerzel.meVARV:
                case EveMeldeDatenVerfahrensKuerzel.meVRVA:
                case EveMeldeDatenVerfahrensKuerzel.DRvNachKbs:
                case EveMeldeDatenVerfahrensKuerzel.DRvNachDsrv:
                case EveMeldeDatenVerfahrensKuerzel.KsvKvNachKbs:
                    return true;
                default:
                    return false;
            }
        }
    }
}
