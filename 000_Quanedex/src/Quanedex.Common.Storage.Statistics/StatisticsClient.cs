using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Newtonsoft.Json;

namespace Quanedex.Common.Storage.Statistics
{
    /// <summary>
    /// Die Nutzungsstatistik in der Datenbank: welche Funktion eines Moduls wann mit welchen Angaben genutzt wurde
    /// (Tabelle MODULE_USAGE, die Angaben als JSON).
    /// </summary>
    public sealed class StatisticsClient
    {
        private const string TableName = "MODULE_USAGE";

        private readonly IStatelessSession _session;

        public StatisticsClient(IStatelessSession session)
        {
            _session = session;
        }

        /// <summary>
        /// Nimmt eine Nutzung der Funktion <paramref name="action"/> des Moduls <paramref name="module"/> auf
        /// (z. B. "Olümp", "Send") und legt die Tabelle dazu an, wenn sie fehlt.
        /// </summary>
        public void AddModuleUsages(string module, string action, IDictionary<string, object> properties)
        {
            if (!IsTablePresent())
            {
                _session.CreateSQLQuery(
                        $"CREATE TABLE {TableName} (MODULE_NAME VARCHAR(63) NOT NULL, ACTION_NAME VARCHAR(63) NOT NULL, " +
                        "USED_AT TIMESTAMP NOT NULL, PROPERTIES BLOB SUB_TYPE TEXT)")
                    .ExecuteUpdate();
            }

            _session.CreateSQLQuery(
                    $"INSERT INTO {TableName} (MODULE_NAME, ACTION_NAME, USED_AT, PROPERTIES) VALUES (:module, :action, :usedAt, :properties)")
                .SetString("module", module)
                .SetString("action", action)
                .SetDateTime("usedAt", DateTime.Now)
                .SetParameter("properties", JsonConvert.SerializeObject(properties ?? new Dictionary<string, object>()), NHibernateUtil.StringClob)
                .ExecuteUpdate();
        }

        /// <summary>
        /// Die aufgenommenen Nutzungen, die älteste zuerst (Modul, Funktion, Zeitpunkt und Angaben).
        /// </summary>
        public IList<ModuleUsage> GetModuleUsages()
        {
            if (!IsTablePresent())
            {
                return new List<ModuleUsage>();
            }

            return _session.CreateSQLQuery($"SELECT MODULE_NAME, ACTION_NAME, USED_AT, PROPERTIES FROM {TableName} ORDER BY USED_AT")
                .List<object[]>()
                .Select(x => new ModuleUsage((string)x[0], (string)x[1], (DateTime)x[2], JsonConvert.DeserializeObject<Dictionary<string, object>>((string)x[3])))
                .ToList();
        }

        /// <summary>
        /// Entfernt die Nutzungen bis einschließlich <paramref name="usedAt"/> (z. B. nachdem sie berichtet wurden).
        /// </summary>
        public void RemoveModuleUsages(DateTime usedAt)
        {
            _session.CreateSQLQuery($"DELETE FROM {TableName} WHERE USED_AT <= :usedAt")
                .SetDateTime("usedAt", usedAt)
                .ExecuteUpdate();
        }

        private bool IsTablePresent()
        {
            var count = _session.CreateSQLQuery("SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = :table")
                .SetString("table", TableName)
                .UniqueResult();
            return Convert.ToInt32(count) != 0;
        }
    }
}
