/*
 * Declares a WCF contract with one RPC-style operation that sends a single XML request string and
 * receives a single string named response.
 */
namespace store.renveria.com.br {
    using System.ServiceModel;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="tns:store.renveria.example", ConfigurationName="storerenveriacombrPortType")]
    public interface storerenveriacombrPortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="")]
        [System.ServiceModel.DataContractFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        string request(string requestXml);
    }
}
