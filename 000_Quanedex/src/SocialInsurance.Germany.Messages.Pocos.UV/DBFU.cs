using System.Collections.Generic;

namespace SocialInsurance.Germany.Messages.Pocos.UV
{
    /// <summary>
    /// Datenbaustein DBFU - Fehler der Unfallversicherung.
    /// </summary>
    public class DBFU : Datenbaustein
    {
        /// <summary>
        /// Anzahl der Fehler im Datenbaustein.
        /// </summary>
        public int ANFU { get; set; }

        /// <summary>
        /// Die Fehlermeldungen.
        /// </summary>
        public IList<DBFUMeldung> Meldungen { get; set; } = new List<DBFUMeldung>();

        /// <summary>
        /// Eine Fehlermeldung im Datenbaustein DBFU.
        /// </summary>
        public class DBFUMeldung
        {
            /// <summary>
            /// Meldung.
            /// </summary>
            public string FU { get; set; }

            /// <summary>
            /// Die Anfrage wurde im Meldedatenbestand gefunden und die Standardfelder wurden gefüllt.
            /// </summary>
            public bool QMDB { get; set; }
        }
    }
}
