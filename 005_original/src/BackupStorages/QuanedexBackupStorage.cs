/*
 * Sends backup storage requests to the "backup/" path under the configured backup server URL. Each
 * client it creates carries HTTP Basic authentication built from the customer credentials in
 * configuration.
 */
using System;
using Quanedex.Common;
using Quanedex.Common.Backup;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Quanedex.Tools.DbBackup
{
	internal class QuanedexBackupStorage : QuanedexStorage
	{
		public QuanedexBackupStorage(IBackupConfiguration configuration)
			: base(configuration)
		{
		}

		protected override System.Uri BaseUrl => new System.Uri(new System.Uri(DConfiguration.SysBackupServerUrl), "backup/");

		protected override HttpClient CreateClient()
		{
			var client = CreateDefaultClient();
			var credentials = DConfiguration.SysCustomerCredentials;

			string credentialString = string.Format("{0}:{1}", credentials.UserName, credentials.Password);
			// Basic authentication expects base64 of "user:password". The string is encoded as
			// UTF-8 first, so non-ASCII characters in either part become multi-byte sequences
			// before base64.
			string base64Credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentialString));

			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", base64Credentials);
			return client;
		}
	}
}
