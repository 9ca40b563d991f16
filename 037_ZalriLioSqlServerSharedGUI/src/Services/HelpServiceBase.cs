/*
 * Base class for help services. The constructor builds the Help menu commands once, and help topic
 * requests go to the help system, parented to the main form unless a parent control is passed.
 * Subclasses supply the mapping from HelpContextId to numeric topic IDs and the feedback command.
 * ShowHelpTopicByContextID converts an ID through that mapping and then shows the topic by number.
 * Every web link goes through LaunchUrl, which opens the address with Process.Start and shows a
 * message box if that fails with a Win32Exception.
 */
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.SqlServer.SharedGUI.Utils;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Input;
using Control = System.Windows.Forms.Control;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public abstract class HelpServiceBase : IHelpService
    {
        private readonly IMainFormHandleService m_MainForm;
        private readonly ILicensingService m_LicensingService;
        private readonly IApplicationConfiguration m_ApplicationConfiguration;

        protected HelpServiceBase(IMainFormHandleService mainForm, ILicensingService licensingService, IApplicationConfiguration applicationConfiguration)
        {
            m_MainForm = mainForm;
            m_LicensingService = licensingService;
            m_ApplicationConfiguration = applicationConfiguration;

            // Each command ignores its parameter and always runs its Exec method.
            ShowAboutScreen = new DelegateCommand(x => ExecShowAboutScreen());
            ShowZalriLioWebsite = new DelegateCommand(x => ExecShowZalriLioWebsite());
            ShowHelpContents = new DelegateCommand(x => ExecShowHelpContents());
            ShowSupportForums = new DelegateCommand(x => ExecShowSupportForums());
            ShowProductWebPage = new DelegateCommand(x => ExecShowProductWebPage());
            ShowBuyNowPage = new DelegateCommand(x => ExecShowBuyNowPage());
        }

        protected abstract long MapHelpContextIdToDalbeBexContextId(HelpContextId helpContextId);

        /// <summary>
        /// Spaces are stripped so the name can be used as a URL path segment; for example "Sql
        /// Tool" becomes "SqlTool".
        /// </summary>
        private string ProductNameNoSpaces => SQLApplication.Name.Replace(" ", "");
        public ICommand ShowZalriLioWebsite { get; }

        public ICommand ShowAboutScreen { get; }

        public ICommand ShowHelpContents { get; }

        public ICommand ShowSupportForums { get; }

        public ICommand ShowProductWebPage { get; }

        public ICommand ShowBuyNowPage { get; }

        public abstract ICommand ProvideFeedback { get; }

        public void ShowHelpTopicByNumber(long helpContextId)
        {
            // DialogParent is cast to a Windows Forms Control, so this throws InvalidCastException
            // if the main form's dialog parent is not a Control.
            ShowHelpTopicByNumber((Control) m_MainForm.DialogParent, helpContextId);
        }

        public void ShowHelpTopicByNumber(Control parent, long helpContextId)
        {
            HelpSystem.ShowHelp(parent, helpContextId);
        }

        public void ShowHelpTopicByContextID(HelpContextId helpContextId)
        {
            ShowHelpTopicByContextID((Control)m_MainForm.DialogParent, helpContextId);
        }

        public void ShowHelpTopicByContextID(Control parent, HelpContextId helpContextId)
        {
            // The subclass mapping supplies the numeric topic, which is then shown exactly like a
            // direct number request.
            var dalbeBexContextId = MapHelpContextIdToDalbeBexContextId(helpContextId);
            ShowHelpTopicByNumber(parent, dalbeBexContextId);
        }

        protected void ExecProvideFeedback(string feedBackUrl)
        {
            LaunchUrl(feedBackUrl);
        }

        private static void ExecShowZalriLioWebsite()
        {
            LaunchUrl("http://www.vendor.example/");
        }

        private static void LaunchUrl(string webAddress)
        {
            try
            {
                // Only Win32Exception is caught here. Any other exception from Process.Start
                // propagates to whatever invoked the command.
                Process.Start(webAddress);
            }
            catch (Win32Exception ex)
            {
                // The message shows both the address and the full exception text.
                MessageBox.Show(string.Format("Unable to display webpage: {0}\n{1}", webAddress, ex));
            }
        }

        private void ExecShowHelpContents()
        {
            HelpSystem.ShowHelp((Control) m_MainForm.DialogParent, -1);
        }

        private void ExecShowSupportForums()
        {
            LaunchUrl("http://productsupport.vendor.example");
        }

        private void ExecShowProductWebPage()
        {
            // The product name without spaces is appended after the site root, and the Buy Now
            // page below adds a further segment after it.
            LaunchUrl("http://www.vendor.example/" + ProductNameNoSpaces);
        }

        private void ExecShowBuyNowPage()
        {
            LaunchUrl("http://www.vendor.example/" + ProductNameNoSpaces + "/BuyNow");
        }

        private void ExecShowAboutScreen()
        {
            // DialogParent is cast to Form here. The edition label depends on IsProEdition, and
            // the About box's help callback opens help parented to the About form itself, taken
            // from sender.
            AboutBox.ShowAboutBoxDialog((Form)m_MainForm.DialogParent, m_LicensingService.Activated, m_LicensingService.SerialNumber, (m_LicensingService.IsProEdition ? "Professional" : "Standard"),
                                        m_ApplicationConfiguration.Splash, (sender, ea) => ShowHelpTopicByContextID((Form) sender, HelpContextId.DalbeBexAbout), null);
        }
    }
}
