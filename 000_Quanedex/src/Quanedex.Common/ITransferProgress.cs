namespace Quanedex.Common
{
    /// <summary>
    /// Zeigt den Fortschritt einer Dateiübertragung an.
    /// </summary>
    public interface ITransferProgress
    {
        /// <summary>
        /// Beginnt die Anzeige einer Übertragung von <paramref name="maxsize"/> Bytes.
        /// </summary>
        void Init(long maxsize);

        /// <summary>
        /// Bisher übertragene Bytes und die Übertragungsrate in KB/s (0, wenn unbekannt).
        /// </summary>
        void SetProgress(long size, int rate);
    }
}
