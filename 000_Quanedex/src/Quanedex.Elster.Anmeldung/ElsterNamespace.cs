
namespace Quanedex.Elster.Anmeldung
{
    /// <summary>
    /// Namensraum der ELSTER-Dokumente im Format der offenen ELSTER-Schnittstelle (Lohnsteuer-Anmeldungen vor ERiC).
    /// </summary>
    internal static class ElsterNamespace
    {
        public const string Value = "http://www.elster.de/2002/XMLSchema";
    }
}
