using System.Linq;
using NHibernate;
using Quanedex.Common;
using Quanedex.Entities;

namespace Quanedex.Lohn.Common.Legacy
{
    /// <summary>
    /// Der Absender für den Online-Versand, wie ihn die Lohnabrechnung für die Firma pflegt.
    /// </summary>
    public static class Absender
    {
        /// <summary>
        /// Der Absender der aktuellen Firma (<see cref="DOffice.MandantId"/>) oder <c>null</c>.
        /// </summary>
        public static AbsenderOnlineversand GetAbsenderOnlineversandDaten(ISession session)
        {
            return session.Get<Mandant>(DOffice.MandantId)?.Absender;
        }

        /// <summary>
        /// Ob die Angaben für den Online-Versand und den Zertifizierungsantrag vollständig sind: eine achtstellige
        /// Betriebsnummer, Name, Anschrift, Ansprechpartner, Telefon und E-Mail-Adresse.
        /// </summary>
        public static bool IsValid(AbsenderOnlineversand absender)
        {
            return absender.Betriebsnummer?.Length == 8 && absender.Betriebsnummer.All(char.IsDigit)
                && new[] { absender.Name1, absender.Strasse, absender.PLZ, absender.Ort, absender.Ansprechpartner, absender.Telefon, absender.Email }
                    .All(x => !string.IsNullOrWhiteSpace(x));
        }
    }
}
