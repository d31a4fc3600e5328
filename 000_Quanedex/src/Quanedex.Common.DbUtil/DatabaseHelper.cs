using System;
using System.Data.Common;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Driver;
using Quanedex.Common.FbUtils;

namespace Quanedex.Common.DbUtil
{
    /// <summary>
    /// Die Verbindung zur Programmdatenbank nach den Einstellungen (<see cref="DConfiguration.SysDbType"/>) und ihre
    /// NHibernate-Sitzungen.
    /// </summary>
    public static class DatabaseHelper
    {
        private static readonly object Lock = new object();
        private static Configuration _configuration;
        private static ISessionFactory _sessionFactory;

        public static string ConnectionString
        {
            get
            {
                switch (DConfiguration.SysDbType)
                {
                    case DDatabaseType.Embedded:
                        return FbUtil.GetEmbeddedConnectionString(DatabaseName);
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

        /// <summary>
        /// Die Datenbank: die Datei office.fdb (embedded) oder Server und Alias.
        /// </summary>
        public static string DatabaseName => DConfiguration.SysDbType == DDatabaseType.Firebird
            ? DConfiguration.SysDbNameForServerUnexpanded
            : FbUtil.GetFbDbFileName(DConfiguration.SysDbDir);

        /// <summary>
        /// Die Sitzungen der Datenbank; nach einem Wechsel der Datenbank werden sie neu aufgebaut.
        /// </summary>
        public static ISessionFactory SessionFactory
        {
            get
            {
                var connectionString = ConnectionString;
                lock (Lock)
                {
                    if (_configuration == null || _configuration.GetProperty(NHibernate.Cfg.Environment.ConnectionString) != connectionString)
                    {
                        _sessionFactory?.Dispose();
                        _configuration = CreateConfiguration(connectionString);
                        _sessionFactory = _configuration.BuildSessionFactory();
                    }

                    return _sessionFactory;
                }
            }
        }

        public static DbProviderFactory GetProvider()
        {
            return FirebirdClientFactory.Instance;
        }

        /// <summary>
        /// Bringt das Schema der Datenbank auf den Stand der Entitäten; eine fehlende Datei office.fdb wird angelegt.
        /// </summary>
        public static DbUpdater CreateUpdater()
        {
            if (DConfiguration.SysDbType == DDatabaseType.Embedded && !File.Exists(DatabaseName))
            {
                FbUtil.CreateDatabase();
            }

            var sessionFactory = SessionFactory;
            return new DbUpdater(_configuration, sessionFactory);
        }

        public static IdUpdater CreateIdUpdater()
        {
            return new IdUpdater(SessionFactory);
        }

        /// <summary>
        /// Die NHibernate-Konfiguration einer Firebird-Datenbank für die Entitäten <paramref name="entityTypes"/> (ohne Angabe: alle).
        /// </summary>
        internal static Configuration CreateConfiguration(string connectionString, params Type[] entityTypes)
        {
            var configuration = new Configuration();
            configuration.DataBaseIntegration(db =>
            {
                db.ConnectionString = connectionString;
                db.Dialect<FirebirdDialect>();
                db.Driver<FirebirdClientDriver>();
            });
            // Eve bindet seine Sitzungen je Thread (DbAction, GetCurrentSession).
            configuration.CurrentSessionContext<NHibernate.Context.ThreadStaticSessionContext>();
            configuration.AddMapping(EntityMapping.Create(entityTypes.Length == 0 ? EntityMapping.EntityTypes : entityTypes));
            return configuration;
        }
    }
}
