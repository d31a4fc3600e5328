/*
 * Tells whether it handles a transfer method or a message type, and creates a handler from EveMain
 * and an NHibernate session.
 */
using Quanedex.Entities;
using NHibernate;

namespace Eve.Uebertragung
{
    public interface ITransferMethodHandlerFactory
    {
        bool CanHandle(EveUebertragungsVerfahren method);

        bool CanProcess(EveMeldeDatenVerfahrensKuerzel messageType);

        ITransferMethodHandler CreateHandler(EveMain app, ISession session);
    }
}
