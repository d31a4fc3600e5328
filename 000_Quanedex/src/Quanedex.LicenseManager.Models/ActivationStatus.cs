namespace Quanedex.LicenseManager.Models
{
    /// <summary>
    /// Zustand einer Lizenz-Aktivierung.
    /// </summary>
    public enum ActivationStatus
    {
        Active,
        Expired,
        Inactive,
        Invalid,
    }
}
