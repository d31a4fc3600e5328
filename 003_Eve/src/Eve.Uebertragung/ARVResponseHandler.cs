using Quanedex.Entities;
using Quanedex.RvBea.Abstractions;
using Eve.MeldeDaten;
using ISession = NHibernate.ISession;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Verarbeitet die Rückmeldungen zu rvBEA-Meldungen (Registrierung, Bescheinigungen).
    /// </summary>
    public class ARVResponseHandler : RvBeaRueckmeldungHandler
    {
        public ARVResponseHandler(ISession session)
            : base(session, "rvBEA", EveMeldeDatenVerfahrensKuerzel.RvBEA)
        {
        }

        /// <summary>
        /// Ordnet die Rückmeldung den versandten rvBEA-Meldungen zu und setzt deren Status.
        /// </summary>
        /// <param name="file">Die Rückmeldung.</param>
        /// <param name="mandant">Der Mandant.</param>
        public Result ProcessARV(EveFileInfo file, Mandant mandant) => ProcessResponse(file, mandant);

        /// <summary>
        /// Ordnet einen vom Kommunikationsserver gemeldeten Dateifehler der versandten rvBEA-Meldung zu.
        /// </summary>
        public Result ProcessARVFileError(string fileName, string absenderBn, string empfaengerBn, string error, Mandant mandant)
            => ProcessResponseFileError(fileName, absenderBn, empfaengerBn, error, mandant);

        protected override string Beschreibe(IRvBeaFachdaten fachdaten) => $"Die Rückmeldung {fachdaten.GetType().Name} wurde empfangen.";
    }
}
