using System;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Eine Datensicherung im Datensicherungsspeicher.
    /// </summary>
    public class OnlineBackupEntry
    {
        public OnlineBackupEntry(string id, string fileName, DateTime timestamp, string description)
        {
            Id = id;
            FileName = fileName;
            Timestamp = timestamp;
            Description = description;
        }

        /// <summary>Der Name der Sicherung im Speicher.</summary>
        public string Id { get; }

        /// <summary>Der Name der gesicherten Datei.</summary>
        public string FileName { get; }

        public DateTime Timestamp { get; }

        public string Description { get; }

        public override string ToString()
        {
            return string.Format("{0:dd.MM.yyyy HH:mm} {1}", Timestamp, Description);
        }
    }
}
