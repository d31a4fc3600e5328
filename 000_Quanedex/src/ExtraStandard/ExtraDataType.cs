namespace ExtraStandard
{
    /// <summary>
    /// Datentypen (RequestDetails/DataType) der eXTra-Nachrichten für DSRV und rvBEA.
    /// </summary>
    public static class ExtraDataType
    {
        /// <summary>Abruf von Verarbeitungsergebnissen (Nutzdaten: DataRequest).</summary>
        public const string DataRequest = "http://www.extra-standard.de/datatypes/DataRequest";

        /// <summary>Empfangsbestätigung abgerufener Ergebnisse (Nutzdaten: ConfirmationOfReceipt).</summary>
        public const string ConfirmationOfReceipt = "http://www.extra-standard.de/datatypes/ConfirmationOfReceipt";

        /// <summary>rvBEA: A1-Bescheinigungen.</summary>
        public const string A1 = "A1";

        /// <summary>rvBEA: Registrierung für den Bescheinigungsabruf.</summary>
        public const string Registrierung = "Registrierung";

        /// <summary>rvBEA: Bescheinigungen.</summary>
        public const string Bescheinigungen = "Bescheinigungen";
    }
}
