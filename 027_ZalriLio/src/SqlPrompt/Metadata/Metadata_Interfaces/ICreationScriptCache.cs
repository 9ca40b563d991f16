/*
 * Stores a script and returns a uint id, which GetCachedScript takes back to fetch it.
 */
namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface ICreationScriptCache
    {
        uint AddScript(string script);
        string GetCachedScript(uint scriptId);
    }
}
