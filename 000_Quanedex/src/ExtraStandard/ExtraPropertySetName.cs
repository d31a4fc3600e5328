namespace ExtraStandard
{
    /// <summary>
    /// Namen der Wertemengen (PropertySet/@name) einer Empfangsbestätigung.
    /// </summary>
    public static class ExtraPropertySetName
    {
        /// <summary>Die bestätigten Antwortkennungen (ResponseID).</summary>
        public const string ResponseID = "http://www.extra-standard.de/property/ResponseID";
    }
}
