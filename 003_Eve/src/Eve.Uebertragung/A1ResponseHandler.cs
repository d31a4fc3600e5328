using Quanedex.Entities;
using Quanedex.RvBea.Abstractions;
using Quanedex.RvBea.A1.Abstractions;
using Eve.MeldeDaten;
using ISession = NHibernate.ISession;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Verarbeitet die Rückmeldungen zu A1-Anträgen (Bewilligung, Ablehnung, Verarbeitungsergebnis).
    /// </summary>
    public class A1ResponseHandler : RvBeaRueckmeldungHandler
    {
        public A1ResponseHandler(ISession session)
            : base(session, "A1", EveMeldeDatenVerfahrensKuerzel.A1)
        {
        }

        /// <summary>
        /// Ordnet die Rückmeldung den versandten A1-Anträgen zu und setzt deren Status.
        /// </summary>
        /// <param name="file">Die Rückmeldung.</param>
        /// <param name="mandant">Der Mandant.</param>
        public Result ProcessA1Response(EveFileInfo file, Mandant mandant) => ProcessResponse(file, mandant);

        /// <summary>
        /// Ordnet einen vom Kommunikationsserver gemeldeten Dateifehler dem versandten A1-Antrag zu.
        /// </summary>
        public Result ProcessA1FileError(string fileName, string absenderBn, string empfaengerBn, string error, Mandant mandant)
            => ProcessResponseFileError(fileName, absenderBn, empfaengerBn, error, mandant);

        protected override string Beschreibe(IRvBeaFachdaten fachdaten)
        {
            switch (fachdaten)
            {
                case IA1Bewilligung bewilligung:
                    return $"Der A1-Antrag {bewilligung.Angaben_Arbeitgeber.Datensatz_ID_Ursprungsmeldung?.Trim()} wurde bewilligt.";
                case IA1Ablehnung ablehnung:
                    return $"Der A1-Antrag {ablehnung.Angaben_Arbeitgeber.Datensatz_ID_Ursprungsmeldung?.Trim()} wurde abgelehnt.";
                default:
                    return null;
            }
        }
    }
}
