/*
 * Decides at startup whether to run the onboarding wizard. It reads the latest version and opens
 * the wizard only when that lookup reports LatestVersionProvider.NotFound.
 */
using System.Windows;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;

public sealed class OnboardingWindow
{
    private readonly IVersionProvider _latestVersionProvider;
    private readonly ICapabilityUsagePersister _capabilityUsagePersister;

    public OnboardingWindow(IVersionProvider latestVersionProvider, ICapabilityUsagePersister capabilityUsagePersister)
    {
        _latestVersionProvider = latestVersionProvider;
        _capabilityUsagePersister = capabilityUsagePersister;
    }

    public void ShowIfRequired()
    {
        var latestVersion = _latestVersionProvider.GetVersion();
        if (latestVersion == LatestVersionProvider.NotFound)
        {
            // ShowDialog blocks until the wizard is closed, and Owner ties the dialog to the main
            // window. The capability persister is passed on so that closing can record the
            // onboarding use.
            new OnboardingWindowView(_capabilityUsagePersister)
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }
    }
}
