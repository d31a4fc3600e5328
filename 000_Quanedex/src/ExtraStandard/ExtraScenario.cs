namespace ExtraStandard
{
    /// <summary>
    /// Szenario einer eXTra-Anfrage (RequestDetails/Scenario).
    /// </summary>
    public static class ExtraScenario
    {
        /// <summary>Anfrage, auf die nur eine Empfangsquittung folgt.</summary>
        public const string RequestWithAcknowledgement = "http://www.extra-standard.de/scenario/request-with-acknowledgement";

        /// <summary>Anfrage, auf die eine fachliche Antwort folgt.</summary>
        public const string RequestWithResponse = "http://www.extra-standard.de/scenario/request-with-response";
    }
}
