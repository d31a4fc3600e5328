using System;
using System.Collections.Generic;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Quanedex.Common.FbUtils;

namespace Quanedex.Common
{
    /// <summary>
    /// Der Einstellungsspeicher: die Tabelle SETTINGS der Firebird-Datenbank config.fdb im Konfigurationsverzeichnis.
    /// </summary>
    public static class DConfigurationDb
    {
        private static Dictionary<string, string> _cache;

        /// <summary>
        /// Liest die Einstellungen nur einmal und hält sie danach im Speicher.
        /// </summary>
        public static bool UseSettingsCache { get; set; }

        public static string DatabaseFileName => Path.Combine(DConfiguration.SysConfigDir, "config.fdb");

        public static IDictionary<string, string> GetCurrentSettings()
        {
            if (UseSettingsCache && _cache != null)
            {
                return _cache;
            }

            var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var con = Open())
            using (var cmd = new FbCommand("SELECT NAME, SVALUE FROM SETTINGS", con))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    settings[reader.GetString(0)] = reader.IsDBNull(1) ? null : reader.GetString(1);
                }
            }

            return _cache = settings;
        }

        public static string GetValue(string name)
        {
            GetCurrentSettings().TryGetValue(name, out var value);
            return value;
        }

        public static void SetValue(string name, string value)
        {
            using (var con = Open())
            using (var cmd = new FbCommand("UPDATE OR INSERT INTO SETTINGS (NAME, SVALUE) VALUES (@name, @value) MATCHING (NAME)", con))
            {
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@value", (object)value ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }

            if (_cache != null)
            {
                _cache[name] = value;
            }
        }

        private static FbConnection Open()
        {
            var fileName = DatabaseFileName;
            var isNew = !File.Exists(fileName);
            if (isNew)
            {
                FbUtil.CreateDatabase(fileName);
            }

            var con = new FbConnection(FbUtil.GetEmbeddedConnectionString(fileName));
            con.Open();
            if (isNew)
            {
                using (var cmd = new FbCommand("CREATE TABLE SETTINGS (NAME VARCHAR(100) CHARACTER SET UTF8 NOT NULL PRIMARY KEY, SVALUE BLOB SUB_TYPE TEXT CHARACTER SET UTF8)", con))
                {
                    cmd.ExecuteNonQuery();
                }
            }

            return con;
        }
    }
}
