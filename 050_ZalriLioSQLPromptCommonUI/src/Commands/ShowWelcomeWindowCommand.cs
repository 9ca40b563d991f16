/*
 * Opens the welcome window through the injected provider after reporting a welcomewindow.opened
 * usage event.
 */
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class ShowWelcomeWindowCommand : DefaultCommandImpl
    {
        private readonly IWelcomeWindowProvider _welcomeWindowProvider;
        
        public ShowWelcomeWindowCommand(string name, string caption, IWelcomeWindowProvider welcomeWindowProvider) :
            base(name: name, caption: caption, MenuIcons.DiligentlyUnknownIcon)
        {
            _welcomeWindowProvider = welcomeWindowProvider;
        }

        protected override void DoAction()
        {
            // The usage event is sent before the window is shown, so it is recorded even if
            // showing the window fails.
            var usageReporter = UsageReportingService.GetUsageReporter(true);
            usageReporter.ReportFeatureUsage("welcomewindow.opened");

            _welcomeWindowProvider.ShowWelcomeWindow();
        }
    }
}
