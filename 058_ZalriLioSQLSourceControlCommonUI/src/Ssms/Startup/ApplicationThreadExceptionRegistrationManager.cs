/*
 * Sets up error reporting and assembly redirection from the install path for the whole app domain.
 * It then subscribes the setup's handler to Application.ThreadException, which catches exceptions
 * left unhandled on WinForms UI threads. Redirection is set up before the subscription, so the
 * handler runs with redirection already in place.
 */
using ZalriLio.SQLSourceControl.Engine.Utils.DependencyResolution;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.ProductInformation;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.Startup
{
    public static class ApplicationThreadExceptionRegistrationManager
    {
        private static readonly ILogger s_Logger = LogManager.GetLogger(typeof(ApplicationThreadExceptionRegistrationManager));

        public static void Initialize(AppDomainWideSetup appDomainWideSetup)
        {
            appDomainWideSetup.SetupErrorReporting();
            appDomainWideSetup.SetupAssemblyRedirection(SscApplication.GetInstallPath());

            s_Logger.Debug("Subscribing to Application.ThreadException...");
            Application.ThreadException += appDomainWideSetup.OnApplicationThreadException;
        }
    }
}
