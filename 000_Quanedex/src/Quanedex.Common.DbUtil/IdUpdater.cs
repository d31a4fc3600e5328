using System;
using System.Linq;
using NHibernate;
using NHibernate.Id;

namespace Quanedex.Common.DbUtil
{
    /// <summary>
    /// Hält die Tabelle der Schlüsselvergabe (hi/lo) über den höchsten vergebenen Schlüssel, etwa nach einem Datenimport.
    /// </summary>
    public sealed class IdUpdater : IDisposable
    {
        internal const int MaxLo = short.MaxValue;

        private readonly IStatelessSession _session;

        internal IdUpdater(ISessionFactory sessionFactory)
        {
            _session = sessionFactory.OpenStatelessSession();
        }

        /// <summary>
        /// Ob die nächste vergebene Schlüsselgruppe unter einem bestehenden Schlüssel beginnen würde.
        /// </summary>
        public bool IsUpdateRequired => GetNextHi() * (long)(MaxLo + 1) <= GetMaxId();

        public void Update(IProgress<int> progress)
        {
            var nextHi = GetMaxId() / (MaxLo + 1) + 1;
            Execute($"UPDATE {TableHiLoGenerator.DefaultTableName} SET {TableHiLoGenerator.DefaultColumnName} = {nextHi}");
            progress?.Report(100);
        }

        public void Dispose()
        {
            _session.Dispose();
        }

        private long GetNextHi()
        {
            return Convert.ToInt64(Scalar($"SELECT MAX({TableHiLoGenerator.DefaultColumnName}) FROM {TableHiLoGenerator.DefaultTableName}"));
        }

        private long GetMaxId()
        {
            return EntityMapping.EntityTypes
                .Where(x => x.GetProperty("Id").PropertyType != typeof(Guid) && EntityMapping.EntityTypes.All(t => t != x.BaseType))
                .Select(x => Convert.ToInt64(Scalar($"SELECT MAX(\"Id\") FROM \"{EntityMapping.Name(x.Name)}\"")))
                .DefaultIfEmpty(0)
                .Max();
        }

        private object Scalar(string sql)
        {
            using (var command = _session.Connection.CreateCommand())
            {
                command.CommandText = sql;
                var value = command.ExecuteScalar();
                return value == DBNull.Value ? 0 : value;
            }
        }

        private void Execute(string sql)
        {
            using (var command = _session.Connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }
}
