namespace Quanedex.Common.Update.Scheduler
{
    /// <summary>
    /// Wie oft nach Updates oder Neuigkeiten gesucht wird.
    /// </summary>
    public enum CheckInterval
    {
        Manual,
        Monthly,
        Weekly,
        Daily,
        Hourly,
        Custom,
    }
}
