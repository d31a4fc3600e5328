namespace Quanedex.Common
{
    /// <summary>
    /// Abstand, in dem die Lizenzen beim Lizenzserver überprüft werden.
    /// </summary>
    public enum DLicenseQueryInterval
    {
        Daily,
    }
}
