/*
 * WCF service contract with three operations: show the application, send all, and receive all,
 * each given options.
 */
using System.ServiceModel;

namespace QUANEDEX.Olump.Services
{
	[ServiceContract]
	public interface IEveClient
	{
		[OperationContract]
		void ShowApplication();

		[OperationContract]
		void SendAll(SendOptions options);

		[OperationContract]
		void ReceiveAll(ReceiveOptions options);
	}
}
