using System;
using NHibernate;

namespace Quanedex.Common.Storage.Blob
{
    /// <summary>
    /// Zugang zum Ablagespeicher der Datenbank: Dateien (Blobs) liegen unter einem Namen in einem Container, alle in der
    /// Tabelle BLOB_STORE der Datenbank, deren Sitzungen der Client erhält.
    /// </summary>
    public sealed class BlobClient : IDisposable
    {
        internal const string TableName = "BLOB_STORE";

        private readonly IStatelessSession _session;

        public BlobClient(ISessionFactory sessionFactory)
        {
            _session = sessionFactory.OpenStatelessSession();
        }

        /// <summary>
        /// Der Container <paramref name="containerName"/> (z. B. "ExtraTransmissions"); vor dem ersten Ablegen muss er mit
        /// <see cref="BlobContainer.CreateIfNotExists"/> angelegt sein.
        /// </summary>
        public BlobContainer GetContainerReference(string containerName)
        {
            if (string.IsNullOrEmpty(containerName))
            {
                throw new ArgumentException("Der Container braucht einen Namen.", nameof(containerName));
            }

            return new BlobContainer(_session, containerName);
        }

        public void Dispose()
        {
            _session.Dispose();
        }
    }
}
