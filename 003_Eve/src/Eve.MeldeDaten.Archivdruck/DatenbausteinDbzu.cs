namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Datenbaustein DBZU – Zuschuss zum Mutterschaftsgeld (DSER).
    /// </summary>
    public class DatenbausteinDbzu : DatenbausteinMitKennung
    {
        /// <summary>
        /// Kennung des Datenbausteins.
        /// </summary>
        public const string Kennzeichen = "DBZU";

        /// <param name="owner">Der Datensatz, dem der Baustein folgt.</param>
        /// <param name="offset">Index des Bausteins im Datensatz (0-basiert).</param>
        public DatenbausteinDbzu(IDatensatz owner, int offset)
            : base(owner, offset, Kennzeichen)
        {
        }
    }
}
