/*
 * Reports whether the detailed differences feature flag is switched on.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Settings
{
    public interface IFeatureFlagSettingsService
    {
        bool DetailedDifferencesIsAvailable { get; }
    }
}
