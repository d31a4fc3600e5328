using System;
using System.Data.Common;
using FirebirdSql.Data.FirebirdClient;
using Quanedex.Common.FbUtils;

namespace Quanedex.Common.DbUtil
{
    /// <summary>
    /// Die Verbindung zur Programmdatenbank nach den Einstellungen (<see cref="DConfiguration.SysDbType"/>).
    /// </summary>
    public static class DatabaseHelper
    {
        public static string ConnectionString
        {
            get
            {
                switch (DConfiguration.SysDbType)
                {
                    case DDatabaseType.Embedded:
                        return FbUtil.GetEmbeddedConnectionString(FbUtil.GetFbDbFileName(DConfiguration.SysDbDir));
                    case DDatabaseType.Firebird:
                        var server = DConfiguration.SysDbNameForServerUnexpanded;
                        var pos = server.IndexOf(':');
                        return new FbConnectionStringBuilder
                        {
                            DataSource = server.Substring(0, pos),
                            Database = server.Substring(pos + 1),
                            UserID = DConfiguration.SysDbUserName,
                            Password = DConfiguration.SysDbUserPassword,
                            Charset = "UTF8",
                        }.ToString();
                    default:
                        throw new NotSupportedException($"Die Datenbankart {DConfiguration.SysDbType} wird nicht unterstützt.");
                }
            }
        }

        public static DbProviderFactory GetProvider()
        {
            return FirebirdClientFactory.Instance;
        }
    }
}
