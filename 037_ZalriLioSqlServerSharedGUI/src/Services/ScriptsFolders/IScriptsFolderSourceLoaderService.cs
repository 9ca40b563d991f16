/*
 * Loads a scripts folder at the given path and returns the load result.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    public interface IScriptsFolderSourceLoaderService
    {
        ScriptsFolderLoadResult Load(string pathToFolder);
    }
}
