/*
 * An activation engine that sends its web service call through the shared Proxy helper. The handle
 * set through IParentWindowProperty is passed to that helper.
 */
using System;
using System.Windows.Forms;
using ZalriLio.Licensing.Client.WebService;
using ZalriLio.Licensing.Client.Providers;

namespace ZalriLio.Licensing.Client.UI
{
    /// <summary>
    /// A version of ActivationEngine which uses the central proxy
    /// </summary>
    public class ActivationViaProxyEngine : ActivationEngineBase, IParentWindowProperty
    {
        private IntPtr parentWindow;

        public IntPtr ParentWindow
        {
            get { return parentWindow; }
            set { parentWindow = value; }
        }

        public ActivationViaProxyEngine(LicenceEngineBase licenceEngineBase, Licence licence, IRegistryProvider iregistryProvider)
            : base(licenceEngineBase, licence, iregistryProvider)
        {
        }

        /// <exclude />
        protected override bool WebServiceCall(Activation activation, ref bool serverError, out string errorMessage, out string response)
        {
            // The activation request is built from SerialNumber only when Proxy invokes this
            // delegate, so each invocation creates a fresh request.
            Proxy.ActivationCall<bool> call = delegate(out string response1, out string errorMessage1)
            {
                return activation.ActivateLicence(this.GetActivationRequest(SerialNumber), out response1, out errorMessage1);
            };

            // The proxy fills in the error flag, message and response.
            return Proxy.ProxyServiceCall(ParentWindow, activation, call, false, ref serverError, out errorMessage, out response);
        }
    }
}
