using Quanedex.Entities;

using NHibernate;

namespace Eve.Uebertragung.Gkv
{
    /// <summary>
    /// Factory für <see cref="GkvTransferMethodHandlerSv"/>.
    /// </summary>
    public class GkvTransferMethodHandlerSvFactory : ITransferMethodHandlerFactory
    {
        /// <inheritdoc/>
        public bool CanHandle(EveUebertragungsVerfahren method)
        {
            return method == EveUebertragungsVerfahren.ExtraGkv;
        }

        /// <inheritdoc/>
        public ITransferMethodHandler CreateHandler(EveMain app, ISession session)
        {
            return new GkvTransferMethodHandlerSv(app, session);
        }

        /// <inheritdoc/>
        public bool CanProcess(EveMeldeDatenVerfahrensKuerzel messageType)
        {
            switch (messageType)
            {
                case EveMeldeDatenVerfahrensKuerzel.DSMeldung:
                case EveMeldeDatenVerfahrensKuerzel.SVMeldung:
                case EveMeldeDatenVerfahrensKuerzel.DBMeldung:
                case EveMeldeDatenVerfahrensKuerzel.ALMeldung:
                case EveMeldeDatenVerfahrensKuerzel.GL4Meldung:
                case EveMeldeDatenVerfahrensKuerzel.VSA:
                case EveMeldeDatenVerfahrensKuerzel.SAG:
                case EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung:
                case EveMeldeDatenVerfahrensKuerzel.DBBM:
                    return true;
                default:
                    return false;
            }
        }
    }
}
