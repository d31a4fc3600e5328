using System;
using System.Globalization;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using NodaTime;
using Quanedex.Entities;
using QUANEDEX.Olump.Data.Classes;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Hilfsfunktionen des Eve-Clients.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Die Kultur, in der Zahlen und Datumswerte gedruckt werden.
        /// </summary>
        public static readonly CultureInfo CultureDE = new CultureInfo("de-DE");

        /// <summary>
        /// Liefert das Datum oder <c>null</c> für ein leeres Datum (nur Nullen im Meldesatz).
        /// </summary>
        public static DateTime? GetDateFromLocalDate(LocalDate date)
        {
            return date == default(LocalDate) ? (DateTime?)null : date.ToDateTimeUnspecified();
        }

        /// <summary>
        /// Liefert die Mandantennummer der Firma, von der ein Meldesatz stammt: bei DEÜV-Meldungen und AAG-Anträgen über den
        /// Eintrag der Datensatz-ID (sonst über die Person mit der Versicherungsnummer), bei UV-Lohnnachweisen über die
        /// Betriebsnummer. Die Datensatz-IDs der übrigen Verfahren verweisen auf keine Tabelle der Datenbank.
        /// </summary>
        public static CompanyClientNumber GetCompanyClientNumber(ISession session, string datensatzId, string nummer, EveMeldeDatenVerfahrensKuerzel verfahren)
        {
            var id = int.TryParse(datensatzId, out var value) ? value : 0;
            Firma firma;
            switch (verfahren)
            {
                case EveMeldeDatenVerfahrensKuerzel.DUA:
                    firma = session.Get<DeuevMeldung>(id)?.Person?.Firma;
                    break;
                case EveMeldeDatenVerfahrensKuerzel.AAG:
                    firma = session.Get<EntgeltErstattung>(id)?.Firma;
                    break;
                case EveMeldeDatenVerfahrensKuerzel.UV:
                    return GetCompanyClientNumberDsbd(session, nummer);
                default:
                    return new CompanyClientNumber(null);
            }

            return new CompanyClientNumber(firma ?? session.Query<Person>().Where(x => x.RVN == nummer).Select(x => x.Firma).FirstOrDefault());
        }

        /// <summary>
        /// Liefert die Mandantennummer der Firma mit der Betriebsnummer.
        /// </summary>
        public static CompanyClientNumber GetCompanyClientNumberDsbd(ISession session, string betriebsnummer)
        {
            return new CompanyClientNumber(session.Query<Firma>().Where(x => x.Betriebsnummer == betriebsnummer).OrderBy(x => x.Id).FirstOrDefault());
        }
    }
}
