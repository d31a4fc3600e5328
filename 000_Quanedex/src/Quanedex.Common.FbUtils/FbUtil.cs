using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;

namespace Quanedex.Common.FbUtils
{
    /// <summary>
    /// Firebird-Datenbankdateien: Namen, Verbindungen und das Anlegen.
    /// </summary>
    public static class FbUtil
    {
        /// <summary>
        /// Die Client-Bibliothek, die Firebird embedded bereitstellt.
        /// </summary>
        public static string ClientLibrary => Environment.OSVersion.Platform == PlatformID.Unix ? "libfbclient.so.2" : "fbclient.dll";

        /// <summary>
        /// Das Verzeichnis der Client-Bibliothek: neben dem Programm (unter Linux findet das System libfbclient.so.2 selbst).
        /// </summary>
        public static string FbClientDllDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public static string GetFbDbFileName(string dbDir)
        {
            return Path.Combine(Environment.ExpandEnvironmentVariables(dbDir), "office.fdb");
        }

        public static string GetEmbeddedConnectionString(string fileName)
        {
            return new FbConnectionStringBuilder
            {
                ServerType = FbServerType.Embedded,
                ClientLibrary = ClientLibrary,
                Database = fileName,
                UserID = "SYSDBA",
                Charset = "UTF8",

                // Firebird embedded öffnet die Datei für einen Prozess allein: ohne Pool wird sie nach jeder Verbindung freigegeben.
                Pooling = false,
            }.ToString();
        }

        /// <summary>
        /// Legt eine neue, leere Datenbank office.fdb im Datenbankverzeichnis an; eine bestehende wird ersetzt.
        /// </summary>
        public static void CreateDatabase()
        {
            CreateDatabase(GetFbDbFileName(DConfiguration.SysDbDir));
        }

        public static void CreateDatabase(string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            FbConnection.ClearAllPools();
            FbConnection.CreateDatabase(GetEmbeddedConnectionString(fileName), 8192, true, true);
        }
    }
}
