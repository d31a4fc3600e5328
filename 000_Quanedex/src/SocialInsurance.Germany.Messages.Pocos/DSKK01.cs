namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Krankenkassenmeldung DSKK (Version 01): die Felder der Version 02, dazu Meldegrund und die Datenbausteine
    /// DBMS, DBGZ, DBGB und DBAN.
    /// </summary>
    public class DSKK01 : DSKK02
    {
        /// <summary>
        /// Meldegrund.
        /// </summary>
        public string MG { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBMS vorhanden ist.
        /// </summary>
        public bool MMMS { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBGZ vorhanden ist.
        /// </summary>
        public bool MMMZ { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBGB vorhanden ist.
        /// </summary>
        public bool MMGB { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBAN vorhanden ist.
        /// </summary>
        public bool MMAN { get; set; }

        /// <summary>
        /// Datenbaustein DBMS.
        /// </summary>
        public DBMS DBMS { get; set; }

        /// <summary>
        /// Datenbaustein DBGZ.
        /// </summary>
        public DBGZ DBGZ { get; set; }

        /// <summary>
        /// Datenbaustein DBGB.
        /// </summary>
        public DBGB DBGB { get; set; }

        /// <summary>
        /// Datenbaustein DBAN.
        /// </summary>
        public DBAN DBAN { get; set; }
    }
}
