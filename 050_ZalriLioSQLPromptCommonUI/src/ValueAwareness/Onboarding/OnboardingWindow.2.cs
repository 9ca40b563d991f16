/*
 * Shows the onboarding wizard modally only on a first run, detected by the latest-version provider
 * returning NotFound.
 */
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding
{
    public sealed class OnboardingWindow
    {
        private readonly IVersionProvider _latestVersionProvider;

        public OnboardingWindow(IVersionProvider latestVersionProvider)
        {
            _latestVersionProvider = latestVersionProvider;
        }

        public void ShowIfRequired()
        {
            var latestVersion = _latestVersionProvider.GetVersion();
            // NotFound comes back when the version file is absent, unreadable or unparsable.
            var firstTimeRunning = latestVersion == LatestVersionProvider.NotFound;
            if (!firstTimeRunning)
            {
                return;
            }
            var window = new OnboardingWindowView
            {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog blocks until the wizard closes, so the caller's next startup steps wait
            // for it.
            window.ShowDialog();
        }
    }
}
