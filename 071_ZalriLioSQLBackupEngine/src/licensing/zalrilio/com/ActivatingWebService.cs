namespace ZalriLio.SQLBackup.Engine.licensing.zalrilio.com
{
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ActivationSoap", Namespace="http://vendor.example/webservices/ActivationServer")]
    public class Activation : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback ActivateLicenceOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public Activation() {
            this.Url = "http://licensing.vendor.example/Activation.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event ActivateLicenceCompletedEventHandler ActivateLicenceCompleted;

        /// <summary>
        /// Attempt to activate a given licence.
        /// </summary>
        /// <param name="activationRequest">An ActivationRequest XML document that contains details of the licence activation.</param>
        /// <param name="activationResponse">Server response for request.</param>
        /// <returns>True if licence activation succeeded.</returns>
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/webservices/ActivationServer/ActivateLicence", RequestNamespace="http://vendor.example/webservices/ActivationServer", ResponseNamespace="http://vendor.example/webservices/ActivationServer", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ActivateLicence(string activationRequest, out string activationResponse, out string errorMessage) {
            object[] results = this.Invoke("ActivateLicence", new object[] {
                        activationRequest});
            activationResponse = ((string)(results[1]));
            errorMessage = ((string)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ActivateLicenceAsync(string activationRequest) {
            this.ActivateLicenceAsync(activationRequest, null);
        }
        
        /// <remarks/>
        public void ActivateLicenceAsync(string activationRequest, object userState) {
            if ((this.ActivateLicenceOperationCompleted == null)) {
                this.ActivateLicenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateLicenceOperationCompleted);
            }
            this.InvokeAsync("ActivateLicence", new object[] {
                        activationRequest}, this.ActivateLicenceOperationCompleted, userState);
        }
        
        private void OnActivateLicenceOperationCompleted(object arg) {
            if ((this.ActivateLicenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateLicenceCompleted(this, new ActivateLicenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateLicenceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;

        internal ActivateLicenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public string activationResponse {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public string errorMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
}
