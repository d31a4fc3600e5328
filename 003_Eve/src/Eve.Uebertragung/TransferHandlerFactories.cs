/*
 * Keeps a fixed, ordered list of four handler factories and returns the first one that matches a
 * transfer method and a message type.
 */
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using Eve.Uebertragung.Dsrv;
using Eve.Uebertragung.Gkv;

namespace Eve.Uebertragung
{
    public static class TransferHandlerFactories
    {
        private static List<ITransferMethodHandlerFactory> _factories = new List<ITransferMethodHandlerFactory>()
        {
            new GkvTransferMethodHandlerSvFactory(),
            new GkvTransferMethodHandlerA1Factory(),
            new DsrvTransferMethodHandlerSofortmeldungFactory(),
            new DsrvTransferMethodHandlerRvBeaFactory()
        };

        public static ITransferMethodHandlerFactory GetFactory(EveUebertragungsVerfahren method, EveMeldeDatenVerfahrensKuerzel messageType)
        {
            // A zero method or messageType skips that check, so GetFactory(0, 0) returns
            // GkvTransferMethodHandlerSvFactory. List order settles overlaps, and null means no
            // factory matched.
            return _factories.FirstOrDefault(x => (method == 0 || x.CanHandle(method)) && (messageType == 0 || x.CanProcess(messageType)));
        }
    }
}
