namespace ExtraStandard
{
    /// <summary>
    /// Eigenschaften, nach denen ein DataRequest filtert (Argument/@property).
    /// </summary>
    public static class ExtraPropertyName
    {
        /// <summary>Betriebsnummer des Empfängers.</summary>
        public const string ReceiverID = "http://www.extra-standard.de/property/ReceiverID";

        /// <summary>Verfahren.</summary>
        public const string Procedure = "http://www.extra-standard.de/property/Procedure";

        /// <summary>Kennung der Antwort (ResponseID).</summary>
        public const string ResponseID = "http://www.extra-standard.de/property/ResponseID";
    }
}
