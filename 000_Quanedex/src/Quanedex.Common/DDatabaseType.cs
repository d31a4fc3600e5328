namespace Quanedex.Common
{
    /// <summary>
    /// Art der Datenbank, in der die Programmdaten liegen.
    /// </summary>
    public enum DDatabaseType
    {
        /// <summary>Firebird embedded: die Datei office.fdb im Datenbankverzeichnis.</summary>
        Embedded = 0,

        /// <summary>Firebird-Server.</summary>
        Firebird = 1,

        /// <summary>SQL Server im Netzwerk.</summary>
        SqlServerNetwork = 2,

        /// <summary>SQL Server LocalDB (Einzelplatz).</summary>
        SqlServerLocalDb = 3,

        /// <summary>Access-Datenbank (ältere Installationen).</summary>
        Access = 4,
    }
}
