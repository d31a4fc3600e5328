namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Nachlaufsatz NCSZ einer Meldedatei: schließt die Datei ab; seine Fehlerbausteine geben das Ergebnis der Verarbeitung wieder.
    /// </summary>
    public class DatensatzNcsz : DatensatzMitKopf
    {
        public DatensatzNcsz(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
            : base(owner, satz, ursprung, Kennzeichen, null, KopfFelder, 63)
        {
        }

        /// <summary>
        /// Kennung der Satzart.
        /// </summary>
        public const string Kennzeichen = "NCSZ";

        /// <summary>
        /// Fehlernummer, mit der die Annahmestelle im Nachlaufsatz die erfolgreiche Verarbeitung der Datei bestätigt.
        /// </summary>
        public const string ErrorCodeSuccess = "NCSZH10";
    }
}
