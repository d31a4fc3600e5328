namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Der Fortschritt einer Übertragung zum oder vom Datensicherungsspeicher, in Bytes.
    /// </summary>
    public interface IBackupTransferProgress
    {
        bool Initialized { get; }

        void Init(long totalBytes);

        void SetProgress(long transferredBytes);
    }
}
