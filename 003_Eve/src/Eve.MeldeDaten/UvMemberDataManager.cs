using System.Linq;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;

namespace Eve.MeldeDaten
{
    /// <summary>
    /// Verwaltet die Mitgliedsdaten der Firmen bei ihrer Berufsgenossenschaft (UV-Stammdatendienst).
    /// </summary>
    public class UvMemberDataManager
    {
        private readonly ISession _session;

        public UvMemberDataManager(ISession session)
        {
            _session = session;
        }

        /// <summary>
        /// Liefert die nächste freie laufende Nummer für die Mitgliedsnummer und das Jahr der angegebenen Mitgliedsdaten.
        /// </summary>
        /// <param name="mitgliedsdaten">Die Mitgliedsdaten, für die eine laufende Nummer benötigt wird.</param>
        /// <returns>Die nächste laufende Nummer (beginnend bei 1).</returns>
        public int GetLfdNr(BerufsgenossenschaftMitgliedsdaten mitgliedsdaten)
        {
            var mitgliedsnummer = mitgliedsdaten.Mitgliedsnummer;
            var jahr = mitgliedsdaten.Jahr;
            var hoechsteLfdNr = _session.Query<BerufsgenossenschaftMitgliedsdaten>()
                .Where(x => x.Mitgliedsnummer == mitgliedsnummer && x.Jahr == jahr && x.LfdNr != null)
                .Max(x => x.LfdNr);
            return (hoechsteLfdNr ?? 0) + 1;
        }
    }
}
