/*
 * Calls a remote CheckForUpdates SOAP operation. The constructor sets a fixed endpoint, and
 * CheckForUpdates sends one XML string and unpacks a boolean result plus two strings from the
 * response array. BeginCheckForUpdates and EndCheckForUpdates run the same call asynchronously,
 * and End must receive the IAsyncResult that Begin returned.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ZalriLio.Update.richard {
	/// <remarks/>
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[WebServiceBinding(Name="CheckSoap", Namespace="http://www.zalrilio.com/webservices/")]
	public class Check : SoapHttpClientProtocol {
		/// <remarks/>
		public Check() {
			// Callers may reassign Url before invoking to reach another server.
			this.Url = "http://updates.example/updateserver/check.asmx";
		}

		/// <remarks/>
		[SoapDocumentMethod("http://www.zalrilio.com/webservices/CheckForUpdates", RequestNamespace="http://www.zalrilio.com/webservices/", ResponseNamespace="http://www.zalrilio.com/webservices/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public bool CheckForUpdates(string xmlArgument, out string xmlResponse, out string errorMessage) {
			object[] results = this.Invoke("CheckForUpdates", new object[] {
						xmlArgument});
			// Index 0 holds the return value; indexes 1 and 2 hold the out parameters in declared
			// order.
			xmlResponse = ((string)(results[1]));
			errorMessage = ((string)(results[2]));
			return ((bool)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginCheckForUpdates(string xmlArgument, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("CheckForUpdates", new object[] {
						xmlArgument}, callback, asyncState);
		}

		/// <remarks/>
		public bool EndCheckForUpdates(System.IAsyncResult asyncResult, out string xmlResponse, out string errorMessage) {
			// Unpacks results exactly as the synchronous call does.
			object[] results = this.EndInvoke(asyncResult);
			xmlResponse = ((string)(results[1]));
			errorMessage = ((string)(results[2]));
			return ((bool)(results[0]));
		}
	}
}
