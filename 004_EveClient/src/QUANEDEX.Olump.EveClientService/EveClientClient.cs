using System.ServiceModel;

namespace QUANEDEX.Olump.EveClientService
{
    /// <summary>
    /// Der Aufrufer des Dienstes <see cref="Services.EveClient"/> des laufenden Programms; der Endpunkt
    /// (Bindung und Vertrag) steht unter seinem Namen in der Programmkonfiguration.
    /// </summary>
    public class EveClientClient : ClientBase<IEveClient>, IEveClient
    {
        public EveClientClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public void ShowApplication()
        {
            Channel.ShowApplication();
        }

        public void SendAll(SendOptions options)
        {
            Channel.SendAll(options);
        }

        public void ReceiveAll(ReceiveOptions options)
        {
            Channel.ReceiveAll(options);
        }
    }
}
