/*
 * Shows the welcome window after an upgrade, but not on a first run. The recorded latest version
 * and the current version are compared through ProductVersionComparer, and a recorded value of
 * NotFound means onboarding handles the first run instead.
 */
namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome
{
    public sealed class WelcomeWindow
    {
        private readonly IWelcomeWindowProvider _welcomeWindowProvider;
        private readonly IVersionProvider _latestVersionProvider;
        private readonly IVersionProvider _currentVersionProvider;
        private readonly ProductVersionComparer _productVersionComparer;

        public WelcomeWindow(IWelcomeWindowProvider welcomeWindowProvider, IVersionProvider latestVersionProvider, IVersionProvider currentVersionProvider, ProductVersionComparer productVersionComparer)
        {
            _welcomeWindowProvider = welcomeWindowProvider;
            _latestVersionProvider = latestVersionProvider;
            _currentVersionProvider = currentVersionProvider;
            _productVersionComparer = productVersionComparer;
        }

        public void ShowIfRequired()
        {
            var latestVersion = _latestVersionProvider.GetVersion();
            var currentVersion = _currentVersionProvider.GetVersion();
            if (latestVersion == LatestVersionProvider.NotFound || !_productVersionComparer.HasUpgraded(latestVersion, currentVersion)) 
            {
                return;
            }
            _welcomeWindowProvider.ShowWelcomeWindow();
        }
    }
}
