namespace Quanedex.Common
{
    /// <summary>
    /// Art der Datenbank, in der die Programmdaten liegen.
    /// </summary>
    public enum DDatabaseType
    {
        /// <summary>Firebird embedded: die Datei office.fdb im Datenbankverzeichnis.</summary>
        Embedded = 0,

        /// <summary>Direkter Zugriff auf die Firebird-Datei (wie <see cref="Embedded"/>).</summary>
        DirectFB = Embedded,

        /// <summary>Die Firebird-Datei office.fdb (wie <see cref="Embedded"/>).</summary>
        Fdb = Embedded,

        /// <summary>Firebird-Server.</summary>
        Firebird = 1,

        /// <summary>SQL Server im Netzwerk.</summary>
        SqlServerNetwork = 2,

        /// <summary>SQL Server (wie <see cref="SqlServerNetwork"/>).</summary>
        SqlServer = SqlServerNetwork,

        /// <summary>SQL Server LocalDB (Einzelplatz).</summary>
        SqlServerLocalDb = 3,

        /// <summary>Access-Datenbank (ältere Installationen).</summary>
        Access = 4,
    }
}
