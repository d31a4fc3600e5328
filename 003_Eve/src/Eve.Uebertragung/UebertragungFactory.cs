using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Erstellt die <see cref="IUebertragung"/> für Versand und Quittierung über den passenden <see cref="ITransferMethodHandler"/>.
    /// </summary>
    internal static class UebertragungFactory
    {
        /// <summary>
        /// Erstellt die Übertragung für den Versand einer Datensendung.
        /// </summary>
        /// <param name="app">Die Anwendung.</param>
        /// <param name="datenSendung">Die zu versendende Datensendung.</param>
        /// <param name="absender">Der Absender für den Onlineversand des Mandanten.</param>
        /// <returns>Die Übertragung oder <c>null</c>, wenn das Übertragungsverfahren nicht unterstützt wird.</returns>
        public static IUebertragung CreateUebertragung(EveMain app, EveDatenSendung datenSendung, AbsenderOnlineversand absender)
        {
            if (absender == null)
            {
                throw new EveException("Für den Mandanten ist kein Absender für den Onlineversand hinterlegt.");
            }

            if (datenSendung.Verfahren == EveUebertragungsVerfahren.Elster)
            {
                return new UebertragungElster(app, datenSendung);
            }

            var factory = TransferHandlerFactories.GetFactory(datenSendung.Verfahren, datenSendung.MeldeDaten.VerfahrensKuerzel);
            if (factory == null)
            {
                return null;
            }

            var handler = factory.CreateHandler(app, EveMain.SessionFactory.GetCurrentSession());
            return new UebertragungCompatibility(handler, new[] { datenSendung });
        }

        /// <summary>
        /// Erstellt die Übertragung, die die offenen Quittungen eines Mandanten für ein Übertragungsverfahren versendet.
        /// </summary>
        /// <param name="session">Die Datenbank-Sitzung.</param>
        /// <param name="app">Die Anwendung.</param>
        /// <param name="mandant">Der Mandant, dessen Rückmeldungen quittiert werden.</param>
        /// <param name="verfahren">Das Übertragungsverfahren.</param>
        /// <returns>Die Übertragung oder <c>null</c>, wenn das Übertragungsverfahren nicht unterstützt wird.</returns>
        public static IUebertragung CreateSvQuittierung(ISession session, EveMain app, Mandant mandant, EveUebertragungsVerfahren verfahren)
        {
            var factory = TransferHandlerFactories.GetFactory(verfahren, 0);
            if (factory == null)
            {
                return null;
            }

            var ackRequests = session.Query<EveServerFeedback>()
                .Where(x => x.IsAckRequired && x.Mandant == mandant && x.TransferMethod == verfahren)
                .ToList();
            return new Quittierung(factory.CreateHandler(app, session), ackRequests);
        }

        /// <summary>
        /// Quittiert die offenen Rückmeldungen über einen <see cref="ITransferMethodHandler"/>.
        /// </summary>
        private class Quittierung : IUebertragung
        {
            private readonly ITransferMethodHandler _handler;
            private readonly IReadOnlyCollection<EveServerFeedback> _ackRequests;

            public Quittierung(ITransferMethodHandler handler, IReadOnlyCollection<EveServerFeedback> ackRequests)
            {
                _handler = handler;
                _ackRequests = ackRequests;
            }

            public UebertragungReturnInfo Send()
            {
                return UebertragungCompatibility.Ausfuehren(_ackRequests.Count, () => _handler.AcknowledgeProcessingResult(_ackRequests),
                    "Der Kommunikationsserver hat die Quittungen nicht angenommen.",
                    $"{_ackRequests.Count} Rückmeldung(en) wurden erfolgreich quittiert.");
            }
        }
    }
}
