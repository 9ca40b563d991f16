/*
 * Runs the startup sequence in a fixed order: migrate the version file, maybe show the welcome
 * window, maybe show onboarding, then record the current version. The store update must come last,
 * because writing the file earlier would erase the difference between stored and current versions
 * that both window checks rely on.
 */
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
    public sealed class ValueAwarenessStartup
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

        public void OnStartup()
        {
            // Runs before either window reads the version file, so both see the result of the
            // migration.
            _latestVersionFileMigrator.MigrateIfNeeded();
            _welcomeWindow.ShowIfRequired();
            _onboardingWindow.ShowIfRequired();
            _latestVersionStore.UpdateIfRequired();
        }
    }
}
