using System;
using System.Data;
using System.Data.Common;
using Quanedex.Common.DbUtil;

namespace Quanedex.Common.Database
{
    /// <summary>
    /// Eine Verbindung zur Programmdatenbank für einfache SQL-Abfragen.
    /// </summary>
    public class DDbConnection : IDisposable
    {
        private DbConnection _connection;

        /// <summary>
        /// Öffnet die Verbindung; <paramref name="timeout"/> in Sekunden (0: Voreinstellung). Liefert false, wenn die Datenbank nicht erreichbar ist.
        /// </summary>
        public bool Connect(int timeout)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = DatabaseHelper.ConnectionString };
            if (timeout > 0)
            {
                builder["Connection Timeout"] = timeout;
            }

            _connection = DatabaseHelper.GetProvider().CreateConnection();
            _connection.ConnectionString = builder.ConnectionString;
            try
            {
                _connection.Open();
                return true;
            }
            catch (DbException)
            {
                return false;
            }
        }

        public DataSet ExecuteQuery(string sql)
        {
            var adapter = DatabaseHelper.GetProvider().CreateDataAdapter();
            adapter.SelectCommand = CreateCommand(sql);
            var result = new DataSet();
            adapter.Fill(result);
            return result;
        }

        /// <summary>
        /// Der erste Wert der Abfrage als Text; leer, wenn sie nichts liefert.
        /// </summary>
        public string ExecuteQueryString(string sql)
        {
            using (var command = CreateCommand(sql))
            {
                return Convert.ToString(command.ExecuteScalar()) ?? string.Empty;
            }
        }

        public int ExecuteNonQuery(string sql)
        {
            using (var command = CreateCommand(sql))
            {
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _connection?.Dispose();
        }

        private DbCommand CreateCommand(string sql)
        {
            var command = _connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }
    }
}
