using Quanedex.Entities;

using NHibernate;

namespace Eve.Uebertragung.Gkv
{
    /// <summary>
    /// Factory für <see cref="GkvTransferMethodHandlerA1"/>.
    /// </summary>
    public class GkvTransferMethodHandlerA1Factory : ITransferMethodHandlerFactory
    {
        /// <inheritdoc/>
        public bool CanHandle(EveUebertragungsVerfahren method)
        {
            return method == EveUebertragungsVerfahren.ExtraGkv;
        }

        /// <inheritdoc/>
        public ITransferMethodHandler CreateHandler(EveMain app, ISession session)
        {
            return new GkvTransferMethodHandlerA1(app, session);
        }

        /// <inheritdoc/>
        public bool CanProcess(EveMeldeDatenVerfahrensKuerzel messageType)
        {
            switch (messageType)
            {
                case EveMeldeDatenVerfahrensKuerzel.A1:
                case EveMeldeDatenVerfahrensKuerzel.ErweiterungA1:
                    return true;
                default:
                    return false;
            }
        }
    }
}
