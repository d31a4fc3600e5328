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
    /// Konfigurationsverzeichnis (des Rechners oder des Benutzers); die Werte der <see cref="DConfiguration"/>-Eigenschaften
    /// stehen im Pfad "config" des Rechners.
    /// </summary>
    public static class DConfigurationDb
    {
        private const string PropertyPath = "config";
        private static readonly object Lock = new object();
        private static readonly Dictionary<string, ISessionFactory> SessionFactories = new Dictionary<string, ISessionFactory>();
        private static Dictionary<string, string> _cache;

        /// <summary>
        /// Liest die Einstellungen nur einmal und hält sie danach im Speicher.
        /// </summary>
        public static bool UseSettingsCache { get; set; }

        public static string DatabaseFileName => Path.Combine(DConfiguration.SysConfigDir, "config.fdb");

        /// <summary>
        /// Die Sitzungen des Einstellungsspeichers des Rechners.
        /// </summary>
        public static ISessionFactory SessionFactory => GetSessionFactory(DatabaseFileName);

        /// <summary>
        /// Die Sitzungen des Einstellungsspeichers <paramref name="fileName"/>; die Datenbank wird beim ersten Zugriff
        /// angelegt bzw. ihr Schema ergänzt.
        /// </summary>
        public static ISessionFactory GetSessionFactory(string fileName)
        {
            lock (Lock)
            {
                if (!SessionFactories.TryGetValue(fileName, out var sessionFactory))
                {
                    if (!File.Exists(fileName))
                    {
                        FbUtil.CreateDatabase(fileName);
                    }

                    var configuration = DatabaseHelper.CreateConfiguration(FbUtil.GetEmbeddedConnectionString(fileName), typeof(Settings));
                    sessionFactory = configuration.BuildSessionFactory();
                    SessionFactories[fileName] = sessionFactory;
                    using (var updater = new DbUpdater(configuration, sessionFactory))
                    {
                        updater.Execute();
                    }
                }

                return sessionFactory;
            }
        }

        public static IDictionary<string, string> GetCurrentSettings()
        {
            if (UseSettingsCache && _cache != null)
            {
                return _cache;
            }

            return _cache = GetEntries(SessionFactory, PropertyPath)
                .ToDictionary(x => x.Key, x => x.TextValue, StringComparer.OrdinalIgnoreCase);
        }

        public static string GetValue(string name)
        {
            GetCurrentSettings().TryGetValue(name, out var value);
            return value;
        }

        public static void SetValue(string name, string value)
        {
            SetValue(SessionFactory, PropertyPath, name, value);
        }

        /// <summary>
        /// Die Einträge des Speichers, mit <paramref name="path"/> nur die dieses Pfades.
        /// </summary>
        public static List<Settings> GetEntries(ISessionFactory sessionFactory, string path = null)
        {
            using (var session = sessionFactory.OpenStatelessSession())
            {
                return Filter(session.Query<Settings>(), path, null).ToList();
            }
        }

        /// <summary>
        /// Schreibt einen Wert mit seinem Typ und meldet die Änderung (<see cref="DConfiguration.ConfigurationChanged"/>).
        /// </summary>
        public static void SetValue(ISessionFactory sessionFactory, string path, string key, object value)
        {
            Settings entry;
            using (var session = sessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                entry = session.Query<Settings>().SingleOrDefault(x => x.Path == path && x.Key == key)
                        ?? new Settings { Path = path, Key = key };
                entry.SetValue(value);
                session.SaveOrUpdate(entry);
                transaction.Commit();
            }

            if (_cache != null && sessionFactory == SessionFactory && path == PropertyPath)
            {
                _cache[key] = entry.TextValue;
            }

            DConfiguration.OnConfigurationChanged(entry, value);
        }

        /// <summary>
        /// Löscht einen Eintrag; ohne <paramref name="key"/> alle des Pfades, ohne <paramref name="path"/> alle.
        /// </summary>
        public static void DeleteValues(ISessionFactory sessionFactory, string path, string key)
        {
            using (var session = sessionFactory.OpenSession())
            using (var transaction = session.BeginTransaction())
            {
                foreach (var entry in Filter(session.Query<Settings>(), path, key).ToList())
                {
                    session.Delete(entry);
                }

                transaction.Commit();
            }

            _cache = null;
        }

        private static IQueryable<Settings> Filter(IQueryable<Settings> entries, string path, string key)
        {
            if (path != null)
            {
                entries = entries.Where(x => x.Path == path);
            }

            return key == null ? entries : entries.Where(x => x.Key == key);
        }
    }
}
