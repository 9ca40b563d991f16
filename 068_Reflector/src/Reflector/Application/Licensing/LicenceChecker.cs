/*
 * Runs the licence check. It builds licence-dialog parameters from the main window's icon and
 * fixed strings, then asks TheBouncer to check the Standard edition. If that check fails, it shuts
 * the application down through the application manager. Afterwards, if the licence's method_0
 * returns true, the ad banner is closed. Only the manager is required; the window and banner may
 * be null.
 */
using Reflector.Application.UserInterface;
using System;
using System.Windows.Forms;

namespace Reflector.Application.Licensing
{
    class LicenceChecker
    {
        private InternalApplicationManager m_InternalApplicationManager;
        private Form m_MainWindow;
        private ProAdBanner m_ProBanner;

        public LicenceChecker(InternalApplicationManager manager, Form mainWindow, ProAdBanner proBanner)
        {
            if (manager == null)
                throw new ArgumentNullException("ProductActivationHandler", "InternalApplicationManager is null.");

            this.m_InternalApplicationManager = manager;
            m_MainWindow = mainWindow;
            m_ProBanner = proBanner;
        }

        public void CheckLicense(IServiceProvider serviceProvider)
        {
            // A null main window yields a null icon here instead of throwing.
            TheBouncer.Parms = new BouncerParms(
                m_MainWindow == null ? null : m_MainWindow.Icon,
                "Reflector has been produced by",
                "More than 1.5 million downloads!",
                Resources.WindowTitle
            );
            if (!TheBouncer.CheckLicence(m_MainWindow, Edition.Standard, serviceProvider))
            {
                // Exit is requested, but the method still goes on to the banner check below.
                m_InternalApplicationManager.Exit();
            }
            if (TheBouncer.Licence.method_0() && m_ProBanner != null)
                m_ProBanner.Close();
        }
    }
}
