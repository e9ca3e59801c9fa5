namespace WelroTro.ServSync {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="hello", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class helloRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string api_key;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string usermail;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string password;
        
        public helloRequest() {
        }
        
        public helloRequest(string api_key, string usermail, string password) {
            this.api_key = api_key;
            this.usermail = usermail;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloResponse", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class helloResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
        
        public helloResponse() {
        }
        
        public helloResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloName", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class helloNameRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string api_key;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string usermail;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string name;
        
        public helloNameRequest() {
        }
        
        public helloNameRequest(string api_key, string usermail, string password, string name) {
            this.api_key = api_key;
            this.usermail = usermail;
            this.password = password;
            this.name = name;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="helloNameResponse", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class helloNameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
        
        public helloNameResponse() {
        }
        
        public helloNameResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getWithStatut", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class getWithStatutRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string api_key;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string usermail;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string statut;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public bool compressed;
        
        public getWithStatutRequest() {
        }
        
        public getWithStatutRequest(string api_key, string usermail, string password, string statut, bool compressed) {
            this.api_key = api_key;
            this.usermail = usermail;
            this.password = password;
            this.statut = statut;
            this.compressed = compressed;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getWithStatutResponse", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class getWithStatutResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
        
        public getWithStatutResponse() {
        }
        
        public getWithStatutResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setWithStatut", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class setWithStatutRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string api_key;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string usermail;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string password;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string statut;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string xml;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public bool compressed;
        
        public setWithStatutRequest() {
        }
        
        public setWithStatutRequest(string api_key, string usermail, string password, string statut, string xml, bool compressed) {
            this.api_key = api_key;
            this.usermail = usermail;
            this.password = password;
            this.statut = statut;
            this.xml = xml;
            this.compressed = compressed;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setWithStatutResponse", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class setWithStatutResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
        
        public setWithStatutResponse() {
        }
        
        public setWithStatutResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setInitFlagAction", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class setInitFlagActionRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string api_key;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string usermail;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="")]
        public string password;
        
        public setInitFlagActionRequest() {
        }
        
        public setInitFlagActionRequest(string api_key, string usermail, string password) {
            this.api_key = api_key;
            this.usermail = usermail;
            this.password = password;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="setInitFlagActionResponse", WrapperNamespace="Drasalix", IsWrapped=true)]
    public partial class setInitFlagActionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
        
        public setInitFlagActionResponse() {
        }
        
        public setInitFlagActionResponse(string @return) {
            this.@return = @return;
        }
    }
}
