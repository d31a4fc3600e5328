using System;
using NHibernate;

namespace Quanedex.Common.Storage.Blob
{
    /// <summary>
    /// Ein Container des Ablagespeichers (<see cref="BlobClient"/>).
    /// </summary>
    public sealed class BlobContainer
    {
        private readonly IStatelessSession _session;

        internal BlobContainer(IStatelessSession session, string name)
        {
            _session = session;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Legt die Ablage in der Datenbank an, wenn sie noch fehlt.
        /// </summary>
        /// <returns>true, wenn sie angelegt wurde.</returns>
        public bool CreateIfNotExists()
        {
            var count = _session.CreateSQLQuery("SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = :table")
                .SetString("table", BlobClient.TableName)
                .UniqueResult();
            if (Convert.ToInt32(count) != 0)
            {
                return false;
            }

            _session.CreateSQLQuery(
                    $"CREATE TABLE {BlobClient.TableName} (CONTAINER_NAME VARCHAR(63) NOT NULL, BLOB_NAME VARCHAR(255) NOT NULL, " +
                    "CONTENT BLOB SUB_TYPE 0, MODIFIED TIMESTAMP NOT NULL, PRIMARY KEY (CONTAINER_NAME, BLOB_NAME))")
                .ExecuteUpdate();
            return true;
        }

        /// <summary>
        /// Die Datei <paramref name="blobName"/> des Containers (ein Pfad, z. B. "Query/4711/request.xml").
        /// </summary>
        public BlobReference GetBlobReference(string blobName)
        {
            if (string.IsNullOrEmpty(blobName))
            {
                throw new ArgumentException("Die Datei braucht einen Namen.", nameof(blobName));
            }

            return new BlobReference(_session, Name, blobName);
        }
    }
}
