/*
 * Stores and fetches backup files on an HTTP service whose root address comes from the subclass's
 * BaseUrl. OpenAsync must run first: it creates the shared HttpClient that listing, downloading
 * and deleting use, and Close disposes it. Listing parses a JSON array of name-plus-metadata
 * records into entries whose Id is the server-side name, and download and delete send that Id as a
 * path relative to the base address. Uploading posts the metadata first, receives an upload GUID,
 * streams the file in chunks through a second client, and then finalizes the upload, or cancels it
 * on failure.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Quanedex.Common;
using Quanedex.Common.Backup;
using Newtonsoft.Json;

namespace Quanedex.Tools.DbBackup
{
	internal abstract class QuanedexStorage : IBackupStorage
	{
		/// <summary>
		/// Shape of each JSON record from the listing; Infos holds free-form metadata, and an
		/// upload sends the same dictionary as form fields.
		/// </summary>
		private class BackupFileInfo
		{
			public string Name { get; set; }
			public Dictionary<string, string> Infos { get; set; }
		}

		private class QuanedexOnlineBackupEntry : OnlineBackupEntry
		{
			public QuanedexOnlineBackupEntry(BackupFileInfo info)
				: base(
					info.Name,
					GetFileName(info),
					GetTimestamp(info),
					GetDescription(info))
			{
			}

			/// <summary>
			/// Falls back to the server-side name when the metadata has no alternative name, so
			/// every entry has a display file name.
			/// </summary>
			private static string GetFileName(BackupFileInfo info)
			{
				string value;
				if (!info.Infos.TryGetValue("AlternativerName", out value))
				{
					value = info.Name;
				}
				return value;
			}

			private static string GetDescription(BackupFileInfo info)
			{
				string value;
				if (!info.Infos.TryGetValue("Beschreibung", out value))
				{
					value = string.Empty;
				}
				return value;
			}

			/// <summary>
			/// Reads the XmlConvert local-time format that UploadAsync writes; an entry without a
			/// date reports the moment it was parsed, not its upload time.
			/// </summary>
			private static System.DateTime GetTimestamp(BackupFileInfo info)
			{
				string value;
				if (!info.Infos.TryGetValue("Datum", out value))
				{
					return System.DateTime.Now;
				}
				return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Local);
			}
		}

		private HttpClient _client;

		protected abstract System.Uri BaseUrl { get; }

		public ConnectionState State { get; private set; }
		public IBackupConfiguration Configuration { get; private set; }

		protected QuanedexStorage(IBackupConfiguration configuration)
		{
			Configuration = configuration;
		}

		public Task OpenAsync(CancellationToken ct)
		{
			_client = CreateClient();
			State = ConnectionState.Open;
			return Task.FromResult(0);
		}

		/// <summary>
		/// ConnectionState.Closed is the enum's default value, so calling Close before OpenAsync,
		/// or twice, does nothing.
		/// </summary>
		public void Close()
		{
			if (State == ConnectionState.Closed)
			{
				return;
			}

			_client.Dispose();
			_client = null;

			State = ConnectionState.Closed;
		}

		public async Task DownloadAsync(string outputPath, OnlineBackupEntry entry, IBackupTransferProgress progress, CancellationToken cancellationToken)
		{
			byte[] buffer = new byte[1024 * 1024];

			// entry.Id is the server-side name, resolved against the client's BaseAddress.
			HttpRequestMessage msg = new HttpRequestMessage(HttpMethod.Get, entry.Id);
			// ResponseHeadersRead lets the body stream into the file instead of being buffered in
			// memory first.
			using (HttpResponseMessage response = await _client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
			{
				response.EnsureSuccessStatusCode();
				long transferred = 0;

				using (var input = await response.Content.ReadAsStreamAsync())
				{
					if (!progress.Initialized)
					{
						// A response without Content-Length initializes progress with a total of
						// 0.
						progress.Init(response.Content.Headers.ContentLength.GetValueOrDefault());
					}

					// FileMode.Create overwrites any existing file at outputPath.
					using (FileStream output = new FileStream(outputPath, FileMode.Create, FileAccess.Write))
					{
						int readLength;
						while ((readLength = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
						{
							await output.WriteAsync(buffer, 0, readLength);
							transferred += readLength;
							progress.SetProgress(transferred);
						}
					}
				}
			}
		}

		public async Task<IReadOnlyList<OnlineBackupEntry>> GetEntriesAsync(CancellationToken cancellationToken)
		{
			// An empty relative URI requests the base address itself, which returns the JSON
			// listing.
			string responseBody = await _client.GetStringAsync(string.Empty);

			IList<BackupFileInfo> list = JsonConvert.DeserializeObject<IList<BackupFileInfo>>(responseBody);

			List<OnlineBackupEntry> entries = new List<OnlineBackupEntry>(list.Count);
			entries.AddRange(list.Select(x => new QuanedexOnlineBackupEntry(x)));

			return entries;
		}

		public async Task RemoveAsync(OnlineBackupEntry entry, CancellationToken cancellationToken)
		{
			string requestUrl = entry.Id;
			HttpResponseMessage response = await _client.DeleteAsync(requestUrl, cancellationToken);
			response.EnsureSuccessStatusCode();
		}

		public async Task<OnlineBackupEntry> UploadAsync(string inputPath, string comment, IBackupTransferProgress progress, System.Action<IDictionary<string, string>> metadataProviderAction, CancellationToken cancellationToken)
		{
			System.DateTime now = System.DateTime.Now;
			string extension = BackupFileExtensions.GetExtension(inputPath);
			// The name is "backup-", the date as yyyyMMdd, a dash, the time as HHmmss, then the
			// extension taken from inputPath.
			string fileName = string.Format("{1}{0:yyyyMMdd}-{0:HHmmss}{2}", now, "backup-", extension);

			BackupFileInfo info = new BackupFileInfo
			{
				Name = fileName,
				Infos = new Dictionary<string, string>
				{
					{ "Beschreibung", comment },
					{ "AlternativerName", Path.GetFileName(inputPath) },
					{ "Datum", XmlConvert.ToString(now, XmlDateTimeSerializationMode.Local) }
				}
			};

			// The entry is built before the metadata callback runs, so changes the callback makes
			// to these three keys reach the server but not the returned entry.
			QuanedexOnlineBackupEntry result = new QuanedexOnlineBackupEntry(info);
			if (metadataProviderAction != null)
			{
				metadataProviderAction(info.Infos);
			}

			FormUrlEncodedContent content = new FormUrlEncodedContent(info.Infos);

			// The server-side file name is the request path, and the metadata travels as
			// form-encoded fields.
			using (HttpResponseMessage uploadInitResponse = await _client.PostAsync(fileName, content, cancellationToken))
			{
				uploadInitResponse.EnsureSuccessStatusCode();

				string uploadToken = await uploadInitResponse.Content.ReadAsStringAsync();

				System.Guid uploadId = JsonConvert.DeserializeObject<System.Guid>(uploadToken);

				// Chunk transfers use a fresh default client, which skips any CreateClient
				// override and has its own cookie container.
				using (HttpClient uploadClient = CreateDefaultClient())
				{
					string uploadUrl = string.Format("upload/{0}", uploadId);
					try
					{
						long transferred = 0;

						byte[] buffer = new byte[1024 * 1024];
						using (FileStream input = new FileStream(inputPath, FileMode.Open, FileAccess.Read))
						{
							if (!progress.Initialized)
							{
								progress.Init(input.Length);
							}

							int readLength;
							// Each read of up to 1 MiB is sent as a separate PUT to the same
							// upload URL, in file order.
							while ((readLength = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
							{
								ByteArrayContent uploadContent = new ByteArrayContent(buffer, 0, readLength);
								HttpResponseMessage uploadResult = await uploadClient.PutAsync(uploadUrl, uploadContent, cancellationToken);
								uploadResult.EnsureSuccessStatusCode();
								transferred += readLength;
								progress.SetProgress(transferred);
							}
						}

						HttpResponseMessage response = await uploadClient.PostAsync(uploadUrl + "/finalize", new ByteArrayContent(new byte[0]), cancellationToken);
						response.EnsureSuccessStatusCode();
					}
					catch
					{
						try
						{
							// CancellationToken.None keeps the cancel request running even when
							// the failure was caused by cancellation.
							HttpResponseMessage uploadResult = await uploadClient.PostAsync(uploadUrl + "/cancel", new ByteArrayContent(new byte[0]), CancellationToken.None);
							uploadResult.EnsureSuccessStatusCode();
						}
						catch
						{
							// the original exception is rethrown below
						}
						// A failed cancel is ignored so that the caller sees the exception that
						// stopped the upload.
						throw;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Subclasses can override this to change the long-lived client that OpenAsync stores.
		/// </summary>
		protected virtual HttpClient CreateClient()
		{
			return CreateDefaultClient();
		}

		protected HttpClient CreateDefaultClient()
		{
			// UseProxy is turned on only when the configuration supplies a proxy.
			var proxy = Configuration.CreateProxy();
			var client = new HttpClient(new HttpClientHandler
			{
				Proxy = proxy,
				UseProxy = proxy != null,
				AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
				CookieContainer = new CookieContainer(),
				UseCookies = true
			});
			client.BaseAddress = BaseUrl;
			return client;
		}
	}
}
