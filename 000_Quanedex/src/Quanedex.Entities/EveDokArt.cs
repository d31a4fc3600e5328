namespace Quanedex.Entities
{
    /// <summary>
    /// Dokumentarten, nach denen die Protokolle gefiltert werden; jede ist ein Meldeverfahren
    /// (<see cref="EveMessageProtocol.Method"/>).
    /// </summary>
    public static class EveDokArt
    {
        /// <summary>rvBEA-Dokumente.</summary>
        public const EveMeldeDatenVerfahrensKuerzel RvBEA = EveMeldeDatenVerfahrensKuerzel.RvBEA;
    }
}
