using Quanedex.Entities;

using NHibernate;

namespace Eve.Uebertragung.Dsrv
{
    /// <summary>
    /// Factory für <see cref="DsrvTransferMethodHandlerSofortmeldung"/>.
    /// </summary>
    public class DsrvTransferMethodHandlerSofortmeldungFactory : ITransferMethodHandlerFactory
    {
        /// <inheritdoc/>
        public bool CanHandle(EveUebertragungsVerfahren method)
        {
            return method == EveUebertragungsVerfahren.ExtraSofortMeldung;
        }

        /// <inheritdoc/>
        public ITransferMethodHandler CreateHandler(EveMain app, ISession session)
        {
            return new DsrvTransferMethodHandlerSofortmeldung(app, session);
        }

        /// <inheritdoc/>
        public bool CanProcess(EveMeldeDatenVerfahrensKuerzel messageType)
        {
            switch (messageType)
            {
                case EveMeldeDatenVerfahrensKuerzel.DUA:
                case EveMeldeDatenVerfahrensKuerzel.DSMeldung:
                case EveMeldeDatenVerfahrensKuerzel.SVMeldung:
                case EveMeldeDatenVerfahrensKuerzel.KSV_DEUEV_Sofortmeldung:
                case EveMeldeDatenVerfahrensKuerzel.Storno:
                case EveMeldeDatenVerfahrensKuerzel.Korr:
                case EveMeldeDatenVerfahrensKuerzel.Uub:
                case EveMeldeDatenVerfahrensKuerzel.VSA:
                    return true;
                default:
                    return false;
            }
        }
    }
}
