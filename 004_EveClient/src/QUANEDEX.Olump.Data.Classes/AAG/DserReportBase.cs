using NHibernate;
using Quanedex.Entities;

namespace QUANEDEX.Olump.Data.Classes.AAG
{
    /// <summary>
    /// Die Druckdaten eines Erstattungsantrags (Datensatz DSER): der Antrag und die Mandantennummer seiner Firma.
    /// </summary>
    public abstract class DserReportBase<TErstattung> : IDserReport
    {
        protected DserReportBase(ISession session, string kennung, string datensatzId, string versicherungsnummer, TErstattung erstattung)
        {
            KE = kennung;
            Erstattung = erstattung;
            var companyClientNumber = Utils.GetCompanyClientNumber(session, datensatzId, versicherungsnummer, EveMeldeDatenVerfahrensKuerzel.AAG);
            IsClientNumber = companyClientNumber.IsClientNumber;
            ClientNumber = IsClientNumber ? companyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) : null;
        }

        public string KE { get; private set; }

        public bool IsClientNumber { get; private set; }

        public string ClientNumber { get; private set; }

        /// <summary>
        /// Der Antrag mit seinen Datenbausteinen.
        /// </summary>
        public TErstattung Erstattung { get; private set; }
    }
}
