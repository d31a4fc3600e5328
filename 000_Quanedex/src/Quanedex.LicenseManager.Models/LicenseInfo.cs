namespace Quanedex.LicenseManager.Models
{
    /// <summary>
    /// Die Angaben einer Lizenz.
    /// </summary>
    public class LicenseInfo
    {
    }
}
