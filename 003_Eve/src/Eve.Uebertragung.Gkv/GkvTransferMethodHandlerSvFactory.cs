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
            return method == EveUebertragungsVerfahren.ExtraGkv || method == EveUebertragungsVerfahren.ExtraSvMeldung;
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
                case EveMeldeDatenVerfahrensKuerzel.DUA:
                case EveMeldeDatenVerfahrensKuerzel.Storno:
                case EveMeldeDatenVerfahrensKuerzel.Korr:
                case EveMeldeDatenVerfahrensKuerzel.Uub:
                case EveMeldeDatenVerfahrensKuerzel.Aaeg:
                case EveMeldeDatenVerfahrensKuerzel.AAG:
                case EveMeldeDatenVerfahrensKuerzel.SvNachSt:
                case EveMeldeDatenVerfahrensKuerzel.SvNachDsrv:
                case EveMeldeDatenVerfahrensKuerzel.SvNachKbs:
                case EveMeldeDatenVerfahrensKuerzel.SvNachDueev:
                case EveMeldeDatenVerfahrensKuerzel.DSrvRvAntwort:
                case EveMeldeDatenVerfahrensKuerzel.KsvKvBeaAntwort:
                case EveMeldeDatenVerfahrensKuerzel.BeaAntwort:
                case EveMeldeDatenVerfahrensKuerzel.UvBenachrichtigung:
                    return true;
                default:
                    return false;
            }
        }
    }
}
