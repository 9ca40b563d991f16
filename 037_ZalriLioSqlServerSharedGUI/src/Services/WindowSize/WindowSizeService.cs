/*
 * Saves and restores dialog sizes, with each dialog's height and width stored as text under its
 * own key taken from dialogIdentifier.
 */
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Utils.Settings;

namespace ZalriLio.SqlServer.SharedGUI.Services.WindowSize;

public class WindowSizeService(IApplicationDetailsService applicationDetailsService) : IWindowSizeService
{
    private readonly IApplicationDetailsService m_ApplicationDetailsService = applicationDetailsService;

    public void SaveWindowSize(string dialogIdentifier, WindowSize size)
    {
        var registryKey = m_ApplicationDetailsService.GetRegistryKey(dialogIdentifier);
        var heightSetting = new StringSetting(registryKey, "DialogHeight", "");
        var widthSetting = new StringSetting(registryKey, "DialogWidth", "");
        // Written with ToString and read back with double.TryParse; both use the current culture.
        heightSetting.Value = size.Height.ToString();
        widthSetting.Value = size.Width.ToString();
    }

    public global::ZalriLio.SqlServer.SharedGUI.Services.WindowSize.WindowSize GetWindowSize(string dialogIdentifier)
    {
        var registryKey = m_ApplicationDetailsService.GetRegistryKey(dialogIdentifier);
        var heightSetting = new StringSetting(registryKey, "DialogHeight", "");
        var widthSetting = new StringSetting(registryKey, "DialogWidth", "");

        // Returns null when nothing has been saved yet (the empty default fails to parse) or when
        // a stored value cannot be parsed, leaving the caller to choose a size.
        if (!double.TryParse(heightSetting.Value, out var height))
            return null;
        if (!double.TryParse(widthSetting.Value, out var width))
            return null;

        // Rejects negative values and values at or above int.MaxValue. For example, 850.5 passes
        // and -1 returns null.
        if (height is < 0 or >= int.MaxValue)
            return null;
        if (width is < 0 or >= int.MaxValue)
            return null;

        return new global::ZalriLio.SqlServer.SharedGUI.Services.WindowSize.WindowSize(height, width);
    }
}
