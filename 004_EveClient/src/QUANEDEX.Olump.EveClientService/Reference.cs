namespace QUANEDEX.Olump.EveClientService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EveClientService.IEveClient")]
    public interface IEveClient {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEveClient/ShowApplication", ReplyAction="http://tempuri.org/IEveClient/ShowApplicationResponse")]
        void ShowApplication();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEveClient/SendAll", ReplyAction="http://tempuri.org/IEveClient/SendAllResponse")]
        void SendAll(SendOptions options);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEveClient/ReceiveAll", ReplyAction="http://tempuri.org/IEveClient/ReceiveAllResponse")]
        void ReceiveAll(ReceiveOptions options);
    }
}
