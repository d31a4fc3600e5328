namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Datenbaustein DBAA – Ansprechpartner für das Erstattungsverfahren (DSER).
    /// </summary>
    public class DatenbausteinDbaa : DatenbausteinMitKennung
    {
        /// <summary>
        /// Kennung des Datenbausteins.
        /// </summary>
        public const string Kennzeichen = "DBAA";

        /// <param name="owner">Der Datensatz, dem der Baustein folgt.</param>
        /// <param name="offset">Index des Bausteins im Datensatz (0-basiert).</param>
        public DatenbausteinDbaa(IDatensatz owner, int offset)
            : base(owner, offset, Kennzeichen)
        {
        }
    }
}
