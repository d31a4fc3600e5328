namespace ExtraStandard.Extra14
{
    /// <summary>
    /// XML-Namensräume der eXTra-Nachrichten (Version 1).
    /// </summary>
    internal static class ExtraNamespaces
    {
        public const string Components = "http://www.extra-standard.de/namespace/components/1";
        public const string Request = "http://www.extra-standard.de/namespace/request/1";
        public const string Response = "http://www.extra-standard.de/namespace/response/1";
        public const string PlugIns = "http://www.extra-standard.de/namespace/plugins/1";
        public const string Messages = "http://www.extra-standard.de/namespace/message/1";
        public const string Error = "http://www.extra-standard.de/namespace/error/1";

        /// <summary>Gewicht eines Fehlers (Flag/@weight).</summary>
        public const string WeightError = "http://www.extra-standard.de/weight/ERROR";

        /// <summary>Gewicht einer Warnung (Flag/@weight).</summary>
        public const string WeightWarning = "http://www.extra-standard.de/weight/WARNING";
    }
}
