using System.Collections.Generic;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBBF - Beitragsfreiheit.
    /// </summary>
    public class DBBF : Datenbaustein
    {
        /// <summary>
        /// Anzahl Bestandsfehler.
        /// </summary>
        public int ANBF { get; set; }

        /// <summary>
        /// Bestandsfehler.
        /// </summary>
        public IList<string> BF { get; set; } = new List<string>();
    }
}
