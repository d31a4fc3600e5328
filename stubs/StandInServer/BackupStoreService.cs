// Stand-in for the product's online backup store (backup/ for the customer's backups, support/ for uploads to the
// support): keeps each account's uploads in memory and serves them back. An account is the user of the Basic
// authorization (backup/) or the X-SupportId header (support/); any credentials are taken.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace StandInServer
{
    public sealed class BackupStoreService : Service
    {
        private static readonly Encoding Bytes = Encoding.GetEncoding(28591); // the body string carries one byte a char

        private readonly Dictionary<string, Dictionary<string, StoredBackup>> _accounts = new Dictionary<string, Dictionary<string, StoredBackup>>();
        private readonly Dictionary<Guid, PendingUpload> _uploads = new Dictionary<Guid, PendingUpload>();
        private readonly bool _support;

        /// <param name="support">The support store (accounts by X-SupportId) instead of the backup store (accounts by Basic authorization).</param>
        public BackupStoreService(bool support)
        {
            _support = support;
        }

        public override string Prefix => _support ? "/support/" : "/backup/";

        protected override void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body)
        {
            lock (_accounts)
            {
                // Upload chunks, finalize and cancel come without authorization: the upload id is the key.
                var parts = subPath.Split('/');
                if (parts[0] == "upload" && parts.Length >= 2 && Guid.TryParse(parts[1], out var id))
                {
                    RespondUpload(request, response, id, parts.Length > 2 ? parts[2] : string.Empty, body);
                    return;
                }

                var account = GetAccount(request);
                if (account == null)
                {
                    WriteJson(response, 401, new { error = _support ? "X-SupportId fehlt." : "Anmeldung erforderlich." });
                    return;
                }

                var name = Uri.UnescapeDataString(subPath);
                if (!_accounts.TryGetValue(account, out var backups))
                    _accounts[account] = backups = new Dictionary<string, StoredBackup>();

                if (request.HttpMethod == "GET" && name.Length == 0)
                    WriteJson(response, 200, backups.Values.Select(x => new { x.Name, x.Infos }).ToList());
                else if (request.HttpMethod == "POST" && name.Length != 0)
                {
                    var upload = new PendingUpload(account, new StoredBackup(name, ParseForm(body)));
                    var uploadId = Guid.NewGuid();
                    _uploads[uploadId] = upload;
                    WriteJson(response, 200, uploadId);
                }
                else if (!backups.TryGetValue(name, out var backup))
                    WriteJson(response, 404, new { error = $"Keine Sicherung {name}." });
                else if (request.HttpMethod == "GET")
                {
                    response.StatusCode = 200;
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = backup.Data.Count;
                    response.OutputStream.Write(backup.Data.ToArray(), 0, backup.Data.Count);
                }
                else if (request.HttpMethod == "DELETE")
                {
                    backups.Remove(name);
                    WriteJson(response, 200, name);
                }
                else
                    WriteJson(response, 405, new { error = $"{request.HttpMethod} ist hier nicht erlaubt." });
            }
        }

        private void RespondUpload(HttpListenerRequest request, HttpListenerResponse response, Guid id, string action, string body)
        {
            if (!_uploads.TryGetValue(id, out var upload))
                WriteJson(response, 404, new { error = $"Kein Upload {id}." });
            else if (request.HttpMethod == "PUT" && action.Length == 0)
            {
                upload.Backup.Data.AddRange(Bytes.GetBytes(body));
                WriteJson(response, 200, upload.Backup.Data.Count);
            }
            else if (request.HttpMethod == "POST" && (action == "finalize" || action == "cancel"))
            {
                _uploads.Remove(id);
                if (action == "finalize")
                    _accounts[upload.Account][upload.Backup.Name] = upload.Backup;
                WriteJson(response, 200, upload.Backup.Name);
            }
            else
                WriteJson(response, 405, new { error = $"{request.HttpMethod} upload/{id}/{action} ist hier nicht erlaubt." });
        }

        private string GetAccount(HttpListenerRequest request)
        {
            if (_support)
                return request.Headers["X-SupportId"];
            var authorization = request.Headers["Authorization"];
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.Ordinal))
                return null;
            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6)));
            return credentials.Substring(0, Math.Max(0, credentials.IndexOf(':')));
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] { '=' }, 2))
                .ToDictionary(x => Decode(x[0]), x => x.Length > 1 ? Decode(x[1]) : string.Empty);
        }

        private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));

        private sealed class StoredBackup
        {
            public StoredBackup(string name, Dictionary<string, string> infos)
            {
                Name = name;
                Infos = infos;
            }

            public string Name { get; }
            public Dictionary<string, string> Infos { get; }

            public List<byte> Data { get; } = new List<byte>();
        }

        private sealed class PendingUpload
        {
            public PendingUpload(string account, StoredBackup backup)
            {
                Account = account;
                Backup = backup;
            }

            public string Account { get; }
            public StoredBackup Backup { get; }
        }
    }
}
