using System;

namespace Quanedex.Common.Database
{
    /// <summary>
    /// Ein Schritt der Datenbank-Aktualisierung: seine Nummer und sein SQL-Skript.
    /// </summary>
    public class DbUpdateExecuteScriptEventArgs : EventArgs
    {
        public DbUpdateExecuteScriptEventArgs(int version, string script)
        {
            Version = version;
            Script = script;
        }

        public int Version { get; }

        public string Script { get; }
    }
}
