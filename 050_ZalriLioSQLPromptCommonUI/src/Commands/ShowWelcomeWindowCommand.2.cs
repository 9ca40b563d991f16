/*
 * Menu command, with no icon and no shortcut keys, that records a welcome-window feature-usage
 * event and then asks the injected provider to show the welcome window.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    using System.Runtime.CompilerServices;
    using ZalriLio.SqlPrompt.Core.Options.Persistence;
    using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;
    using ZalriLio.SQLPrompt.UsageReporting.UsageData;
    using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
    using ZalriLio.SqlPrompt.Metadata;
    using ZalriLio.SqlPrompt.Metadata.Commands;
    
    
    public class ShowWelcomeWindowCommand : DefaultCommandImpl
    {
        
        private readonly IWelcomeWindowProvider _welcomeWindowProvider;
        
        public ShowWelcomeWindowCommand(string name, string caption, IWelcomeWindowProvider welcomeWindowProvider) : 
                base(name, caption, MenuIcons.None, new string[0])
        {
            this._welcomeWindowProvider = welcomeWindowProvider;
        }
        
        protected override void DoAction()
        {
            // The usage event is sent before the window is shown, so it is recorded even if
            // showing the window throws.
            this.SendShowWelcomeWindowFur();
            this._welcomeWindowProvider.ShowWelcomeWindow();
        }
        
        private void SendShowWelcomeWindowFur()
        {
            // Gets a usage reporter from the shared reporting service and reports the
            // welcome-window-opened event type built by the factory.
            IUsageReporter usageReporter = UsageReportingService.GetUsageReporter(true);
            FeatureUsageEventType featureUsageEventType = 
                    FeatureUsageEventTypeFactory.WelcomeWindowOpened();
            usageReporter.ReportFeatureUsage(featureUsageEventType);
        }
    }
}
