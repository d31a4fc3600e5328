using System.Collections.Generic;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBUV (Version 03.01) - Unfallversicherung.
    /// </summary>
    public class DBUV0301 : Datenbaustein
    {
        /// <summary>
        /// Die Angaben je Unfallversicherungsträger.
        /// </summary>
        public IList<DBUV_UV> UV { get; set; } = new List<DBUV_UV>();

        /// <summary>
        /// Anzahl angehaengter datenbausteine.
        /// </summary>
        public int ANUV { get; set; }

        /// <summary>
        /// Angaben zu einem Unfallversicherungsträger im Datenbaustein DBUV.
        /// </summary>
        public class DBUV_UV
        {
            /// <summary>
            /// Betriebsnummer des Unfallversicherungsträgers.
            /// </summary>
            public string BBNRGT { get; set; }

            /// <summary>
            /// Gefahrtarifstelle.
            /// </summary>
            public string GTST { get; set; }

            /// <summary>
            /// Beitragspflichtiges arbeitsentgelt zur uv.
            /// </summary>
            public int UVEG { get; set; }

            /// <summary>
            /// Betriebsnummer uv traeger.
            /// </summary>
            public string BBNRUV { get; set; }

            /// <summary>
            /// Abgabegrund.
            /// </summary>
            public string UVGD { get; set; }

            /// <summary>
            /// Mitgliedsnummer.
            /// </summary>
            public string MNR { get; set; }
        }
    }
}
