/*
 * Decides whether to bring up the welcome tool window. It reads the latest and current versions
 * and shows the window only when a latest version was found and the comparer reports an upgrade
 * from it to the current one.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;

public sealed class WelcomeWindow
{
    private readonly IWelcomeWindowProvider _welcomeWindowProvider;
    private readonly IVersionProvider _latestVersionProvider;
    private readonly IVersionProvider _currentVersionProvider;
    private readonly ProductVersionComparer _productVersionComparer;

    public WelcomeWindow(
        IWelcomeWindowProvider welcomeWindowProvider,
        IVersionProvider latestVersionProvider,
        IVersionProvider currentVersionProvider,
        ProductVersionComparer productVersionComparer)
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
        // The NotFound test comes first, so the comparer never receives NotFound; that case is
        // left to the onboarding wizard. For example, a NotFound latest version shows nothing here
        // even when the current version is new.
        if (latestVersion != LatestVersionProvider.NotFound &&
            _productVersionComparer.HasUpgraded(latestVersion, currentVersion))
        {
            _welcomeWindowProvider.ShowWelcomeWindow();
        }
    }
}
