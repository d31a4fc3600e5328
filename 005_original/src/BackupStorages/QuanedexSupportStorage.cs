/*
 * Sends storage requests to the "support/" path on the backup server. Every client it creates adds
 * the support identifier given at construction as a default request header.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Quanedex.Common.Backup;

namespace Quanedex.Tools.DbBackup
{
	internal class QuanedexSupportStorage : QuanedexStorage
	{
		public string SupportId { get; }

		public QuanedexSupportStorage(IBackupConfiguration configuration, string supportId)
			: base(configuration)
		{
			SupportId = supportId;
		}

		protected override System.Uri BaseUrl
		{
			get
			{
				return new System.Uri(new System.Uri(Quanedex.Common.DConfiguration.SysBackupServerUrl), "support/");
			}
		}

		protected override HttpClient CreateClient()
		{
			var client = base.CreateClient();
			// The client comes from the base storage class unchanged, apart from this extra
			// default header on every request it sends.
			client.DefaultRequestHeaders.Add("X-SupportId", SupportId);
			return client;
		}
	}
}
