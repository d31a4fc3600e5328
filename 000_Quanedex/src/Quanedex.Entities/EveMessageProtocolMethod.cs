namespace Quanedex.Entities
{
    /// <summary>
    /// Verfahren, nach denen die Protokolle gefiltert werden (<see cref="EveMessageProtocol.Method"/>).
    /// </summary>
    public static class EveMessageProtocolMethod
    {
        /// <summary>Empfangene AAG-Rückmeldungen und -Protokolle.</summary>
        public const EveMeldeDatenVerfahrensKuerzel Recv1 = EveMeldeDatenVerfahrensKuerzel.AAG;
    }
}
