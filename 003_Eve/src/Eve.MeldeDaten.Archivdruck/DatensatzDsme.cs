namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Meldesatz DSME (DEÜV-Meldung): gemeinsamer Satzkopf und Fehlerbausteine.
    /// </summary>
    public class DatensatzDsme : DatensatzMitKopf
    {
        public DatensatzDsme(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
            : base(owner, satz, ursprung, Kennzeichen, new[] { VerfahrensKuerzel.DUA }, KopfFelder, 63)
        {
        }

        /// <summary>
        /// Kennung der Satzart.
        /// </summary>
        public const string Kennzeichen = "DSME";
    }
}
