using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The product's help: the product's topic numbers are in no file, so every context opens the
    /// help contents; feedback opens the vendor's feedback page.
    /// </summary>
    internal class HelpService : HelpServiceBase
    {
        public HelpService(IMainFormHandleService mainForm, ILicensingService licensingService, IApplicationConfiguration applicationConfiguration)
            : base(mainForm, licensingService, applicationConfiguration)
        {
            ProvideFeedback = new DelegateCommand(_ => ExecProvideFeedback("http://www.vendor.example/feedback"));
        }

        public override ICommand ProvideFeedback { get; }

        protected override long MapHelpContextIdToDalbeBexContextId(HelpContextId helpContextId)
        {
            return HelpSystem.DEFAULT_HELP_PAGE;
        }
    }
}
