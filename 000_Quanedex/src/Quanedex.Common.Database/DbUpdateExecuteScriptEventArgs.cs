using System;

namespace Quanedex.Common.Database
{
    /// <summary>
    /// Ein Schritt der Datenbank-Aktualisierung: seine Nummer.
    /// </summary>
    public class DbUpdateExecuteScriptEventArgs : EventArgs
    {
        public DbUpdateExecuteScriptEventArgs(int version)
        {
            Version = version;
        }

        public int Version { get; }
    }
}
