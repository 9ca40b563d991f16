/*
 * Holds the ScaDirectory path setting, which callers can read and change.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Sca
{
    public interface IScaSettingsService
    {
        string ScaDirectory { get; set; }
    }
}
