using System.Resources;

namespace Quanedex.Properties
{
    /// <summary>
    /// Die Texte aus Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("Quanedex.Properties.Resources", typeof(Resources).Assembly);

        internal static string ApplicationErrorTitle => ResourceManager.GetString(nameof(ApplicationErrorTitle));

        internal static string HttpTransferWarning => ResourceManager.GetString(nameof(HttpTransferWarning));

        internal static string HttpTransferWarningTitle => ResourceManager.GetString(nameof(HttpTransferWarningTitle));
    }
}
