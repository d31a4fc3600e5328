namespace ExtraStandard.GkvKomServer
{
    /// <summary>
    /// Datentypen (RequestDetails/DataType) der Nachrichten an den GKV-Kommunikationsserver.
    /// </summary>
    public static class ExtraDataType
    {
        /// <summary>Meldungen (Datenlieferung).</summary>
        public const string Meldung = "http://www.extra-standard.de/datatypes/Meldung";

        /// <summary>Abfrage bereitgestellter Rückmeldungen.</summary>
        public const string Anfrage = "http://www.extra-standard.de/datatypes/Anfrage";

        /// <summary>Quittung abgerufener Rückmeldungen.</summary>
        public const string Quittung = "http://www.extra-standard.de/datatypes/Quittung";
    }
}
