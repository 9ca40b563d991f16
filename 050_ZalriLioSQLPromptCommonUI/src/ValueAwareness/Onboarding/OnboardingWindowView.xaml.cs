/*
 * Hosts the onboarding pages and moves through them by index. _currentPage selects the entry of
 * _views shown in mainContent. Previous does nothing on the first page, and Next on the last page
 * closes the window. Every close path goes through CloseWindow, which reports a usage event named
 * after the page the user left before closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Metadata.UI;
using RelayCommand = ZalriLio.SqlPrompt.Metadata.UI.RelayCommand;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding
{
    public partial class OnboardingWindowView : Window
    {
        public ICommand CloseCommand { get; }

        private readonly UserControl[] _views;
        /// <summary>
        /// Index into _views, kept within 0 to _views.Length - 1 by the navigation handlers.
        /// </summary>
        private int _currentPage;

        public OnboardingWindowView()
        {
            InitializeComponent();
            DataContext = this;
            CloseCommand = new RelayCommand(CloseWindow);
            var previousCommand = new RelayCommand(OnPreviousButtonClicked);
            var nextCommand = new RelayCommand(OnNextButtonClicked);
            // The commands must exist before the views are created, because each view stores the
            // commands it receives.
            _views = OnboardingScreens.OnboardingWizard.CreateViews(previousCommand, nextCommand);
            SetContent();
        }

        private void SetContent()
        {
            mainContent.Content = _views[_currentPage];
        }

        private void OnPreviousButtonClicked()
        {
            if (_currentPage == 0)
            {
                return;
            }
            _currentPage -= 1;
            SetContent();
        }

        private void OnNextButtonClicked()
        {
            // With six pages the last index is 5, so Next there closes the window instead of
            // advancing.
            if (_currentPage == _views.Length - 1)
            {
                CloseWindow();
                return;
            }
            _currentPage += 1;
            SetContent();
        }

        private void CloseWindow()
        {
            // Reads the Tag name of the page open at close, for example "EndScreen" after
            // finishing with Next, or "SplashScreen" when closed on the first page.
            var pageName = OnboardingScreens.OnboardingWizard.GetPageName(_views[_currentPage]);
            var usageReporter = UsageReportingService.GetUsageReporter(true);
            var featureUsageType = FeatureUsageEventTypeFactory.OnboardingWindowClosed(pageName);
            usageReporter.ReportFeatureUsage(featureUsageType);
            Close();
        }
    }
}
