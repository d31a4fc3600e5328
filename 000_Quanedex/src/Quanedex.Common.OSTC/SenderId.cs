using System;
using System.Linq;

namespace Quanedex.Common.OSTC
{
    /// <summary>
    /// Der Absender (Arbeitgeber oder Abrechnungsstelle) gegenüber dem Trustcenter der ITSG: die Art der Nummer ("BN" für die Betriebsnummer) und die Nummer,
    /// so wie sie im Zertifikat und im Zertifikatsantrag steht (z. B. "BN12345678").
    /// </summary>
    public sealed class SenderId
    {
        private readonly string _id;

        private SenderId(string id)
        {
            _id = id;
        }

        /// <summary>
        /// Die Kennung zur achtstelligen Betriebsnummer <paramref name="bnr"/>.
        /// </summary>
        public static SenderId FromBnr(string bnr)
        {
            var number = bnr?.Trim();
            if (number == null || number.Length != 8 || !number.All(x => x >= '0' && x <= '9'))
            {
                throw new ArgumentException($"Die Betriebsnummer \"{bnr}\" besteht nicht aus acht Ziffern.", nameof(bnr));
            }

            return new SenderId("BN" + number);
        }

        public override string ToString()
        {
            return _id;
        }
    }
}
