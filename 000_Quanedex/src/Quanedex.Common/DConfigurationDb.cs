using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NHibernate;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Settings = Quanedex.Common.Entities.Settings;

namespace Quanedex.Common
{
    /// <summary>
    /// Der Einstellungsspeicher: die Einträge (<see cref="Settings"/>) der Firebird-Datenbank config.fdb im
    /// Konfigurationsverzeichnis; die Werte der <see cref="DConfiguration"/>-Eigenschaften stehen im Pfad "config".
    /// </summary>
    public static class DConfigurationDb
    {
        private const string PropertyPath = "config";
        private static readonly object Lock = new object();
        private static Dictionary<string, string> _cache;
        private static ISessionFactory _sessionFactory;
        private static string _sessionFactoryFileName;

        /// <summary>
        /// Liest die Einstellungen nur einmal und hält sie danach im Speicher.
        /// </summary>
        public static bool UseSettingsCache { get; set; }

        public static string DatabaseFileName => Path.Combine(DConfiguration.SysConfigDir, "config.fdb");

        /// <summary>
        /// Die Sitzungen des Einstellungsspeichers; die Datenbank wird beim ersten Zugriff angelegt bzw. ihr Schema ergänzt.
        /// </summary>
        public static ISessionFactory SessionFactory
        {
            get
            {
                var fileName = DatabaseFileName;
                lock (Lock)
                {
                    if (_sessionFactory == null || _sessionFactoryFileName != fileName)
                    {
                        if (!File.Exists(fileName))
                        {
                            FbUtil.CreateDatabase(fileName);
                        }

                        var configuration = DatabaseHelper.CreateConfiguration(FbUtil.GetEmbeddedConnectionString(fileName), typeof(Settings));
                        _sessionFactory?.Dispose();
                        _sessionFactory = configuration.BuildSessionFactory();
                        _sessionFactoryFileName = fileName;
                        using (var updater = new DbUpdater(configuration, _sessionFactory))
                        {
                            updater.Execute();
                        }
                    }

                    return _sessionFactory;
                }
            }
        }

        public static IDictionary<string, string> GetCurrentSettings()
        {
            if (UseSettingsCache && _cache != null)
            {
                return _cache;
            }

            using (var session = SessionFactory.OpenStatelessSession())
            {
                return _cache = session.Query<Settings>()
                    .Where(x => x.Path == PropertyPath)
                    .ToList()
                    .ToDictionary(x => x.Key, x => x.TextValue, StringComparer.OrdinalIgnoreCase);
            }
        }

        public static string GetValue(string name)
        {
            GetCurrentSettings().TryGetValue(name, out var value);
            return value;
        }

        public static void SetValue(string name, string value)
        {
            using (var session = SessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                var entry = session.Query<Settings>().SingleOrDefault(x => x.Path == PropertyPath && x.Key == name)
                            ?? new Settings { Path = PropertyPath, Key = name };
                entry.TextValue = value;
                session.SaveOrUpdate(entry);
                transaction.Commit();
            }

            if (_cache != null)
            {
                _cache[name] = value;
            }
        }
    }
}
