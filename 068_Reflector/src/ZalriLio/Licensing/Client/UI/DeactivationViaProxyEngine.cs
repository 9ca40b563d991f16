/*
 * Deactivates licences through the web service by passing a delegate to Proxy.ProxyServiceCall
 * together with the parent window handle stored on this engine.
 */
using System;
using ZalriLio.Licensing.Client.Providers;
using ZalriLio.Licensing.Client.WebService;

namespace ZalriLio.Licensing.Client.UI
{
    public class DeactivationViaProxyEngine : DeactivationEngineBase, IParentWindowProperty
    {
        private IntPtr m_ParentWindow;
        /// <summary>
        /// DeactivationWizard.Deactivate sets this from the licensing form's handle before
        /// deactivating; it stays IntPtr.Zero until then.
        /// </summary>
        public IntPtr ParentWindow
        {
            get { return m_ParentWindow; }
            set { m_ParentWindow = value; }
        }

        public DeactivationViaProxyEngine(LicenceEngineBase licenceEngine, Licence licence, IRegistryProvider registryProvider): base(licenceEngine, licence, registryProvider)
        {
        }

        protected override bool WebServiceCall(Activation activation, ref bool serverError, out string errorMessage, out string response)
        {
            Proxy.ActivationCall<bool> actionOnService = delegate(out string response1, out string errorMessage1)
                                                       {
                                                           // The delegate must assign its out response, and the
                                                           // deactivation call returns none, so it is set to
                                                           // empty.
                                                           response1 = "";
                                                           return activation.DeactivateLicence(GetDeactivationRequest(), out errorMessage1);
                                                       };
            return Proxy.ProxyServiceCall(ParentWindow, activation, actionOnService, false, ref serverError, out errorMessage, out response);
        }
    }
}
