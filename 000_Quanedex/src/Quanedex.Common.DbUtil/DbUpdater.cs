using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;
using Quanedex.Common.Database;

namespace Quanedex.Common.DbUtil
{
    /// <summary>
    /// Bringt das Schema der Datenbank auf den Stand der Entitäten: legt fehlende Tabellen, Spalten und Schlüssel an.
    /// </summary>
    public sealed class DbUpdater : IDisposable
    {
        private readonly Configuration _configuration;
        private readonly IStatelessSession _session;

        internal DbUpdater(Configuration configuration, ISessionFactory sessionFactory)
        {
            _configuration = configuration;
            _session = sessionFactory.OpenStatelessSession();
        }

        public event EventHandler<DbUpdateExecuteScriptEventArgs> UpdateScriptProcessing;

        public event EventHandler<DbUpdateExecuteScriptEventArgs> UpdateScriptProcessed;

        /// <summary>
        /// Die Skripte, die die Datenbank noch braucht; leer, wenn sie auf dem Stand ist.
        /// </summary>
        private IReadOnlyList<string> GetScripts()
        {
            var scripts = new List<string>();
            var update = new SchemaUpdate(_configuration);
            update.Execute(scripts.Add, false);
            if (update.Exceptions.Count != 0)
            {
                throw update.Exceptions.First();
            }

            return scripts;
        }

        public void Execute()
        {
            var scripts = GetScripts();
            for (var i = 0; i < scripts.Count; i++)
            {
                var args = new DbUpdateExecuteScriptEventArgs(i + 1);
                UpdateScriptProcessing?.Invoke(this, args);
                using (var command = _session.Connection.CreateCommand())
                {
                    command.CommandText = scripts[i];
                    command.ExecuteNonQuery();
                }

                UpdateScriptProcessed?.Invoke(this, args);
            }
        }

        public void Dispose()
        {
            _session.Dispose();
        }
    }
}
