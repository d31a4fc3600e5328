namespace Quanedex.Entities
{
    /// <summary>
    /// Die Online-Erstattungen (AAG) der Entgeltfortzahlung.
    /// </summary>
    public static class OnlineErstattungHelper
    {
        /// <summary>
        /// Der Stand einer Erstattung (<see cref="EntgeltErstattung.Status"/>): 0 ist eine neue, noch nicht gesendete,
        /// 1 eine gesendete Erstattung; beide setzt das Lohnprogramm.
        /// </summary>
        public enum EErstattungsStatus
        {
            /// <summary>Von der Krankenkasse abgelehnt (Rückmeldung mit abweichendem Grund).</summary>
            Abgelehnt = 2,
        }
    }
}
