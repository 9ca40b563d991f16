/*
 * Hosts the onboarding wizard: it builds the page array once, shows one page at a time in
 * mainContent, and moves through the pages with the back and forward commands shared by every
 * page. _currentPage is the only navigation state. Every exit goes through CloseWindow, which
 * records the onboarding capability and reports the page the user was on.
 */
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;

public partial class OnboardingWindowView
{
    private readonly ICapabilityUsagePersister _capabilityUsagePersister;
    private readonly UserControl[] _views;
    /// <summary>
    /// Starts at 0, the splash page. The two click handlers keep it between 0 and _views.Length -
    /// 1.
    /// </summary>
    private int _currentPage;

    public ICommand CloseCommand { get; }

    public OnboardingWindowView(ICapabilityUsagePersister capabilityUsagePersister)
    {
        _capabilityUsagePersister = capabilityUsagePersister;
        InitializeComponent();

        DataContext = this;

        CloseCommand = new RelayCommand(CloseWindow);
        var previousCommand = new RelayCommand(OnPreviousButtonClicked);
        var nextCommand = new RelayCommand(OnNextButtonClicked);

        _views = OnboardingWizard.CreateViews(previousCommand, nextCommand);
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

        _currentPage--;
        SetContent();
    }

    private void OnNextButtonClicked()
    {
        // Forward on the last page closes the window instead of advancing. With six pages that is
        // index 5, so the reported page is EndScreen.
        if (_currentPage == _views.Length - 1)
        {
            CloseWindow();
            return;
        }

        _currentPage++;
        SetContent();
    }

    private void CloseWindow()
    {
        _capabilityUsagePersister.RecordUsage(Capability.Onboarding);

        // The name comes from the Tag set when the pages were built, so closing from the first
        // page through CloseCommand reports SplashScreen.
        string currentPageName = OnboardingWizard.GetPageName(_views[_currentPage]);
        UsageReportingService.GetUsageReporter(true).ReportFeatureUsage(
            "onboardingwindow.closed",
            new PayloadItem("currentPage", currentPageName)
        );

        Close();
    }
}
