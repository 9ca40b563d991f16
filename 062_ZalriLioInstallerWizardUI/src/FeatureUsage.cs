using System;
using System.Reflection;
using System.Threading;

using ZalriLio.Usage.Client;

namespace ZalriLio.InstallerWizard.UI
{
    /// <summary>
    /// Provides management of usage
    /// </summary>
    internal class FeatureUsage
    {
        #region Fields

        private bool m_IsFeatureUsageEnabled = false;

        private UsageSessionFactory m_Factory = null;
        private IWaitableUsageSession m_Session = null;
        private IUsageOptOutProvider m_UsageOptOutProvider = null;

        #endregion

        #region Properties

        /// <summary>
        /// Opt-out flag: it gates only feature reports and is the value that PersistFlags stores.
        /// </summary>
        public bool IsFeatureUsageEnabled
        {
            get
            {
                return m_IsFeatureUsageEnabled;
            }
            set
            {
                m_IsFeatureUsageEnabled = value;
            }
        }

        /// <summary>
        /// Gates creation of the factory, and with it every report, product usage included.
        /// </summary>
        public bool Enabled { get; set; }

        #endregion

        #region Methods

        public void PersistFlags()
        {
            // Nothing is stored until the factory has been built by an earlier report or wait.
            if (m_UsageOptOutProvider != null)
            {
                m_UsageOptOutProvider.FeatureUsageEnabled = m_IsFeatureUsageEnabled;
            }
        }

        /// <summary>
        /// Reports the usage of a given feature
        /// </summary>
        /// <param name="name">Name of the feature</param>
        /// <param name="value">Value of the feature</param>
        public void ReportFeatureUsage(string name, object value)
        {
            // Failures are logged and swallowed, so reporting never interrupts the wizard.
            if (m_IsFeatureUsageEnabled && UsageSession != null)
            {
                try
                {
                    UsageSession.ReportFeatureUsage(name, value);
                }
                catch (Exception e)
                {
                    LogError("FUR", e);
                }
            }
        }

        /// <summary>
        /// Reports the usage of a given product feature
        /// </summary>
        /// <param name="name">Name of the product</param>
        public void ReportProductFeatureUsage(string name)
        {
            // Unlike feature reports, product usage ignores the opt-out flag and depends only on
            // Enabled.
            if (UsageSession != null)
            {
                try
                {
                    UsageSession.ReportProductUsage(name);
                }
                catch (Exception e)
                {
                    LogError("PFUR", e);
                }
            }
        }

        private UsageSessionFactory UsageSessionFactory
        {
            get
            {
                // Built once, on first access while Enabled is true; while Enabled is false this
                // returns null and is tried again on the next access.
                if (m_Factory == null
                    && this.Enabled)
                {
                    var logger = new DefaultUsageLogger(new ZalriLio.Usage.Client.Action<string>(LogInfo), new ZalriLio.Usage.Client.Action<string, Exception>(LogError));

                    m_Factory = new UsageSessionFactory("zalrilio-installer", Assembly.GetExecutingAssembly().GetName().Version, logger);

                    // The logger should have been asked by the factory constructor if it is OK to generate new ids.  Configure it in the factory - its value will be re-queried only on factory construction
                    m_UsageOptOutProvider = m_Factory.UsageOptOutProvider;
                }

                return m_Factory;
            }
        }

        private IWaitableUsageSession UsageSession
        {
            get
            {
                if (m_Session == null && UsageSessionFactory != null)
                {
                    // Started once and reused for all later reports.
                    m_Session = UsageSessionFactory.StartUsageSession(null);
                }

                return m_Session;
            }
        }

        public void WaitForEventsToBeSent()
        {
            if (UsageSession != null)
            {
                // Pending events get at most 200 ms; the sleep below always follows, so shutdown
                // takes at least 2 seconds even with no session.
                UsageSession.WaitForAllEventsToBeSent(TimeSpan.FromMilliseconds(200));
            }
            Thread.Sleep(2000); // A workaround for v2.1.1 of .NET Usage library regarding handing over responsibility
            //  of persisting undelivered packets to the consuming program (Installer) at shutdown
        }

        private static void LogError(string message, Exception exception)
        {
            ZalriLio.InstallerWizard.Engine.Logging.Log(message);
            ZalriLio.InstallerWizard.Engine.Logging.Log(exception);
        }

        private static void LogInfo(string message)
        {
            ZalriLio.InstallerWizard.Engine.Logging.Log(message);
        }
        #endregion
    }
}
