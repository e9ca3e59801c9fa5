namespace WelroTro.ServSync
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    using System.ComponentModel;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="Soraya", ConfigurationName="ServSync.Synchronisation_1_2_1_ApiPortType")]
    public interface Synchronisation_1_2_1_ApiPortType
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="Sorayahello", ReplyAction="*")]
        helloResponse hello(helloRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="SorayahelloName", ReplyAction="*")]
        helloNameResponse helloName(helloNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="SorayagetWithStatut", ReplyAction="*")]
        getWithStatutResponse getWithStatut(getWithStatutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="SorayasetWithStatut", ReplyAction="*")]
        setWithStatutResponse setWithStatut(setWithStatutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="SorayasetInitFlagAction", ReplyAction="*")]
        setInitFlagActionResponse setInitFlagAction(setInitFlagActionRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class Synchronisation_1_2_1_ApiPortTypeClient : System.ServiceModel.ClientBase<WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType>, WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType
    {
        
        public Synchronisation_1_2_1_ApiPortTypeClient()
        {
        }
        
        public Synchronisation_1_2_1_ApiPortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public Synchronisation_1_2_1_ApiPortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public Synchronisation_1_2_1_ApiPortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public Synchronisation_1_2_1_ApiPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WelroTro.ServSync.helloResponse WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType.hello(WelroTro.ServSync.helloRequest request)
        {
            return base.Channel.hello(request);
        }
        
        public string hello(string api_key, string usermail, string password)
        {
            WelroTro.ServSync.helloRequest inValue = new WelroTro.ServSync.helloRequest();
            inValue.api_key = api_key;
            inValue.usermail = usermail;
            inValue.password = password;
            WelroTro.ServSync.helloResponse retVal = ((WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType)(this)).hello(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WelroTro.ServSync.helloNameResponse WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType.helloName(WelroTro.ServSync.helloNameRequest request)
        {
            return base.Channel.helloName(request);
        }
        
        public string helloName(string api_key, string usermail, string password, string name)
        {
            WelroTro.ServSync.helloNameRequest inValue = new WelroTro.ServSync.helloNameRequest();
            inValue.api_key = api_key;
            inValue.usermail = usermail;
            inValue.password = password;
            inValue.name = name;
            WelroTro.ServSync.helloNameResponse retVal = ((WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType)(this)).helloName(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WelroTro.ServSync.getWithStatutResponse WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType.getWithStatut(WelroTro.ServSync.getWithStatutRequest request)
        {
            return base.Channel.getWithStatut(request);
        }
        
        public string getWithStatut(string api_key, string usermail, string password, string statut, bool compressed)
        {
            WelroTro.ServSync.getWithStatutRequest inValue = new WelroTro.ServSync.getWithStatutRequest();
            inValue.api_key = api_key;
            inValue.usermail = usermail;
            inValue.password = password;
            inValue.statut = statut;
            inValue.compressed = compressed;
            WelroTro.ServSync.getWithStatutResponse retVal = ((WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType)(this)).getWithStatut(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WelroTro.ServSync.setWithStatutResponse WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType.setWithStatut(WelroTro.ServSync.setWithStatutRequest request)
        {
            return base.Channel.setWithStatut(request);
        }
        
        public string setWithStatut(string api_key, string usermail, string password, string statut, string xml, bool compressed)
        {
            WelroTro.ServSync.setWithStatutRequest inValue = new WelroTro.ServSync.setWithStatutRequest();
            inValue.api_key = api_key;
            inValue.usermail = usermail;
            inValue.password = password;
            inValue.statut = statut;
            inValue.xml = xml;
            inValue.compressed = compressed;
            WelroTro.ServSync.setWithStatutResponse retVal = ((WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType)(this)).setWithStatut(inValue);
            return retVal.@return;
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WelroTro.ServSync.setInitFlagActionResponse WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType.setInitFlagAction(WelroTro.ServSync.setInitFlagActionRequest request)
        {
            return base.Channel.setInitFlagAction(request);
        }
        
        public string setInitFlagAction(string api_key, string usermail, string password)
        {
            WelroTro.ServSync.setInitFlagActionRequest inValue = new WelroTro.ServSync.setInitFlagActionRequest();
            inValue.api_key = api_key;
            inValue.usermail = usermail;
            inValue.password = password;
            WelroTro.ServSync.setInitFlagActionResponse retVal = ((WelroTro.ServSync.Synchronisation_1_2_1_ApiPortType)(this)).setInitFlagAction(inValue);
            return retVal.@return;
        }
    }
}
