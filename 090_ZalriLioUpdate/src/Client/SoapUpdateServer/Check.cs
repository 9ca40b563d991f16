using System;
using System.Web.Services;
using System.Web.Services.Protocols;

// ReSharper disable once CheckNamespace
namespace ZalriLio.Update.Client.SoapUpdateServer {
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CheckSoap", Namespace="http://www.zalrilio.com/webservices/")]
    public class Check : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback CheckForUpdatesOperationCompleted;

        private System.Threading.SendOrPostCallback SetIgnoreOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public Check() {
            this.Url = "https://127.0.0.1/UpdateServer/check.asmx";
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
        public event CheckForUpdatesCompletedEventHandler CheckForUpdatesCompleted;
        
        /// <remarks/>
        public event SetIgnoreCompletedEventHandler SetIgnoreCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.zalrilio.com/webservices/CheckForUpdates", RequestNamespace="http://www.zalrilio.com/webservices/", ResponseNamespace="http://www.zalrilio.com/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckForUpdates(string xmlArgument, out string xmlResponse, out string errorMessage) {
            object[] results = this.Invoke("CheckForUpdates", new object[] {
                        xmlArgument});
            xmlResponse = ((string)(results[1]));
            errorMessage = ((string)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CheckForUpdatesAsync(string xmlArgument) {
            this.CheckForUpdatesAsync(xmlArgument, null);
        }
        
        /// <remarks/>
        public void CheckForUpdatesAsync(string xmlArgument, object userState) {
            if ((this.CheckForUpdatesOperationCompleted == null)) {
                this.CheckForUpdatesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckForUpdatesOperationCompleted);
            }
            this.InvokeAsync("CheckForUpdates", new object[] {
                        xmlArgument}, this.CheckForUpdatesOperationCompleted, userState);
        }
        
        private void OnCheckForUpdatesOperationCompleted(object arg) {
            if ((this.CheckForUpdatesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckForUpdatesCompleted(this, new CheckForUpdatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.zalrilio.com/webservices/SetIgnore", RequestNamespace="http://www.zalrilio.com/webservices/", ResponseNamespace="http://www.zalrilio.com/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetIgnore(string xmlIgnore, out string errorMessage) {
            object[] results = this.Invoke("SetIgnore", new object[] {
                        xmlIgnore});
            errorMessage = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void SetIgnoreAsync(string xmlIgnore) {
            this.SetIgnoreAsync(xmlIgnore, null);
        }
        
        /// <remarks/>
        public void SetIgnoreAsync(string xmlIgnore, object userState) {
            if ((this.SetIgnoreOperationCompleted == null)) {
                this.SetIgnoreOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetIgnoreOperationCompleted);
            }
            this.InvokeAsync("SetIgnore", new object[] {
                        xmlIgnore}, this.SetIgnoreOperationCompleted, userState);
        }
        
        private void OnSetIgnoreOperationCompleted(object arg) {
            if ((this.SetIgnoreCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetIgnoreCompleted(this, new SetIgnoreCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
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
}
