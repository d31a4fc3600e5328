namespace ExtraStandard
{
    /// <summary>
    /// Testkennzeichen (TestIndicator) einer eXTra-Nachricht: bis zu welchem Schritt eine Testnachricht verarbeitet wird.
    /// </summary>
    public static class ExtraTestIndicator
    {
        /// <summary>Echtbetrieb, keine Testnachricht.</summary>
        public const string NoTest = "http://www.extra-standard.de/test/NONE";

        /// <summary>Test: die Nachricht wird nur entgegengenommen.</summary>
        public const string Receive = "http://www.extra-standard.de/test/RECEIVE";

        /// <summary>Test: die Nachricht wird entgegengenommen und angenommen (quittiert).</summary>
        public const string Accept = "http://www.extra-standard.de/test/ACCEPT";

        /// <summary>Test: die Nachricht wird vollständig verarbeitet.</summary>
        public const string Process = "http://www.extra-standard.de/test/PROCESS";
    }
}
