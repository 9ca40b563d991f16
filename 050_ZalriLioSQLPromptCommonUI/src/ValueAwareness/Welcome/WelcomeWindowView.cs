/*
 * Code-behind for the welcome page: it opens clicked hyperlinks as web pages and turns the helpful
 * and not-helpful buttons into a usage report. Both buttons send the event welcome-window.useful,
 * differing only in the helpful flag, and both attach whether the licence enables the Toolbelt
 * feature. After either report the view model switches to its sent state, and the feedback box is
 * hidden shortly afterwards.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome
{
    public partial class WelcomeWindowView : UserControl, IAddInControl
    {
        private readonly IUsageReporter _usageReporter;
        private readonly ILicence _licence;

        public WelcomeWindowView(IUsageReporter usageReporter, ILicence licence)
        {
            // HandleFeedbackSent casts DataContext back to WelcomeWindowViewModel, so replacing it
            // with another type would make that cast throw.
            DataContext = new WelcomeWindowViewModel();

            _usageReporter = usageReporter;
            _licence = licence;

            InitializeComponent();
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            WebPageUtils.ShowWebPage(e.Uri.ToString());
        }

        private void OnHelpfulButtonClicked(object sender, RoutedEventArgs e)
        {
            _usageReporter.ReportFeatureUsage(
                "welcome-window.useful",
                new PayloadItem("helpful", "true"),
                new PayloadItem("IsToolbelt", _licence.IsFeatureEnabled(LicenseFeature.Toolbelt))
            );

            HandleFeedbackSent();
        }

        private void OnNotHelpfulButtonClicked(object sender, RoutedEventArgs e)
        {
            _usageReporter.ReportFeatureUsage(
                "welcome-window.useful",
                new PayloadItem("helpful", "false"),
                new PayloadItem("IsToolbelt", _licence.IsFeatureEnabled(LicenseFeature.Toolbelt))
            );

            HandleFeedbackSent();
        }

        private void HandleFeedbackSent()
        {
            var viewModel = (WelcomeWindowViewModel)DataContext;
            viewModel.FeedbackSent = true;

            // The 2000 ms wait runs on the default scheduler, so the click handler returns at
            // once. Each click starts its own delay, and each delay ends by setting
            // ShowFeedbackBox to false.
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(2000);
                viewModel.ShowFeedbackBox = false;
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }
    }
}
