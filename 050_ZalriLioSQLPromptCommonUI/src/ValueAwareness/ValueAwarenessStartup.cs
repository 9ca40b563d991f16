/*
 * Runs the startup sequence in a fixed order: migrate the latest-version file, offer the welcome
 * window, offer the onboarding wizard, then update the stored latest version.
 */
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness;

internal sealed class ValueAwarenessStartup : IValueAwarenessStartup
{
    private readonly LatestVersionFileMigrator _latestVersionFileMigrator;
    private readonly WelcomeWindow _welcomeWindow;
    private readonly OnboardingWindow _onboardingWindow;
    private readonly LatestVersionStore _latestVersionStore;

    public ValueAwarenessStartup(
        LatestVersionFileMigrator latestVersionFileMigrator,
        WelcomeWindow welcomeWindow,
        OnboardingWindow onboardingWindow,
        LatestVersionStore latestVersionStore)
    {
        _latestVersionFileMigrator = latestVersionFileMigrator;
        _welcomeWindow = welcomeWindow;
        _onboardingWindow = onboardingWindow;
        _latestVersionStore = latestVersionStore;
    }

    /// <summary>
    /// Both window checks run before UpdateIfRequired, so they see the version state before that
    /// call touches it. Because the wizard opens modally, the update waits until it closes. As long
    /// as the lookup gives the same answer both times, at most one window appears, since one needs
    /// a found version and the other needs NotFound.
    /// </summary>
    public void OnStartup()
    {
        _latestVersionFileMigrator.MigrateIfNeeded();
        _welcomeWindow.ShowIfRequired();
        _onboardingWindow.ShowIfRequired();
        _latestVersionStore.UpdateIfRequired();
    }
}
