namespace ExtraStandard
{
    /// <summary>
    /// Verfahren (RequestDetails/Procedure) auf Transportebene.
    /// </summary>
    public static class ExtraTransportProcedure
    {
        /// <summary>Abruf beim Kommunikationsserver (Zustellserver).</summary>
        public const string DeliveryServer = "http://www.extra-standard.de/procedures/DeliveryServer";

        /// <summary>DEÜV-Meldeverfahren.</summary>
        public const string Deuev = "http://www.extra-standard.de/procedures/DEUEV";

        /// <summary>rvBEA (Bescheinigungen elektronisch annehmen).</summary>
        public const string RvBea = "http://www.extra-standard.de/procedures/rvBEA";
    }
}
