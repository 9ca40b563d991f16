/*
 * Holds the scripts folder path setting, which callers can read and change.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    public interface IScriptsFolderSettingService
    {
        string ScriptsFolder { get; set; }
    }
}
