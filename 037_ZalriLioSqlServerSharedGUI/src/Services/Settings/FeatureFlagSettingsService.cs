/*
 * Exposes feature flags derived from the update channel: detailed differences are available only
 * when the channel name is exactly "Frequent Updates".
 */
using ZalriLio.Update.Client.Interfaces;

namespace ZalriLio.SqlServer.SharedGUI.Services.Settings;

public class FeatureFlagSettingsService : IFeatureFlagSettingsService
{
    private readonly IChannelSetting m_UpdateChannelSetting;

    public FeatureFlagSettingsService(IChannelSetting updateChannelSetting)
    {
        m_UpdateChannelSetting = updateChannelSetting;
    }

    public bool DetailedDifferencesIsAvailable => m_UpdateChannelSetting.ChannelName == "Frequent Updates";
}
