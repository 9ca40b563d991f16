using System;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Licensing.Client;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The product's licence through the licensing client: the licence stored on this machine for
    /// the application's name and version (Licence.GetLicence). Activation goes through the
    /// client's own UI and licence server; nothing here activates or extends a trial.
    /// </summary>
    public class LicensingService : ILicensingService
    {
        // The licence revision the tree's other licence checks read (057's AppSettings).
        private const int LicenceRevision = 5;

        private readonly Licence m_Licence;

        public LicensingService(IApplicationDetailsService applicationDetailsService)
        {
            Version version = applicationDetailsService.ApplicationVersion;
            m_Licence = Licence.GetLicence(LicenceRevision, applicationDetailsService.ApplicationName, version.Major, version.Minor);
            ShowManagementUi = new DelegateCommand(_ => m_Licence.DisplayUI());
        }

        public bool Activated => m_Licence.Activated;

        public bool InTrial => !m_Licence.Activated && m_Licence.TrialStatus == TrialStatus.Current;

        /// <summary>As the other tools read the edition: the stored string, without regard to case.</summary>
        public bool IsProEdition => m_Licence.Activated && string.Equals(m_Licence.Edition, "professional", StringComparison.OrdinalIgnoreCase);

        public string SerialNumber => m_Licence.SerialNumber;

        /// <summary>Only an activated licence has a token to send; activation is the licence server's.</summary>
        public string AuthorisationToken => null;

        public ICommand ShowManagementUi { get; }
    }
}
