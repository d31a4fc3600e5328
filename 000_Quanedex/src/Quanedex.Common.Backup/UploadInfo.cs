using System;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Wohin Sicherungen hochgeladen werden.
    /// </summary>
    public sealed class UploadInfo
    {
        public UploadInfo(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; }
    }
}
