namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Beitragsnachweis BW02: gemeinsamer Satzkopf und Fehlerbausteine.
    /// </summary>
    public class DatensatzBw02 : DatensatzMitKopf
    {
        public DatensatzBw02(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
            : base(owner, satz, ursprung, Kennzeichen, new[] { VerfahrensKuerzel.BNA }, KopfFelder, 63)
        {
        }

        /// <summary>
        /// Kennung der Satzart.
        /// </summary>
        public const string Kennzeichen = "BW02";
    }
}
