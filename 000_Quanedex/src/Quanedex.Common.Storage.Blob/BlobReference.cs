using System;
using System.IO;
using NHibernate;

namespace Quanedex.Common.Storage.Blob
{
    /// <summary>
    /// Eine Datei im Ablagespeicher (<see cref="BlobContainer"/>).
    /// </summary>
    public sealed class BlobReference
    {
        private readonly IStatelessSession _session;
        private readonly string _containerName;
        private readonly string _name;

        internal BlobReference(IStatelessSession session, string containerName, string name)
        {
            _session = session;
            _containerName = containerName;
            _name = name;
        }

        /// <summary>
        /// Die Adresse der Datei: "blob:" mit Container und Name (z. B. "blob:UV/Stammdaten/.../message.txt").
        /// </summary>
        public Uri Uri => new Uri("blob:" + Uri.EscapeUriString(_containerName + "/" + _name));

        /// <summary>
        /// Legt den Inhalt von <paramref name="source"/> als Datei ab; eine Datei gleichen Namens wird ersetzt.
        /// </summary>
        public void UploadFromStream(Stream source)
        {
            byte[] content;
            using (var buffer = new MemoryStream())
            {
                source.CopyTo(buffer);
                content = buffer.ToArray();
            }

            _session.CreateSQLQuery(
                    $"UPDATE OR INSERT INTO {BlobClient.TableName} (CONTAINER_NAME, BLOB_NAME, CONTENT, MODIFIED) " +
                    "VALUES (:container, :name, :content, :modified) MATCHING (CONTAINER_NAME, BLOB_NAME)")
                .SetString("container", _containerName)
                .SetString("name", _name)
                .SetParameter("content", content, NHibernateUtil.BinaryBlob)
                .SetDateTime("modified", DateTime.Now)
                .ExecuteUpdate();
        }
    }
}
