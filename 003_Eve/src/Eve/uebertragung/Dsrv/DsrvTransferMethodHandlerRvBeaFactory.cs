/*
 * Lets the transfer code choose the rvBEA handler. The factory claims two transfer methods and
 * seven procedure codes, and creates a new DsrvTransferMethodHandlerRvBea for each session.
 */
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
            // Both the eXTra and the HTTP rvBEA transfer methods get this same handler.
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
            // True for seven codes: both A1 codes, both rvBEA codes, DRvNachKbs, DRvNachDsrv and
            // KsvKvNachKbs. Any other code returns false.
            switch (messageType)
            {
                case EveMeldeDatenVerfahrensKuerzel.ErweiterungA1:
                case EveMeldeDatenVerfahrensKuerzel.A1:
                case EveMeldeDatenVerfahrensKuerzel.RvbeaRueckmeldung:
                case EveMeldeDatenVerfahrensKuerzel.RvBEA:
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
