
namespace Quanedex.Elster.Lohn
{
    /// <summary>
    /// Namensraum der ELSTER-Dokumente im Format der offenen ELSTER-Schnittstelle (Lohnsteuerbescheinigungen vor ERiC).
    /// </summary>
    internal static class ElsterNamespace
    {
        public const string Value = "http://www.elster.de/2002/XMLSchema";
    }
}
