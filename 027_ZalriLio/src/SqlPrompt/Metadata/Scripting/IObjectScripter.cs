/*
 * Produces script text for an object. ScriptType chooses a Create or an Alter script.
 */
namespace ZalriLio.SqlPrompt.Metadata.Scripting
{
    public interface IObjectScripter
    {
        string CreateStatement { get; }
        string GetSetStatements();
        string ScriptObject(ScriptType scriptType);
    }

    public enum ScriptType
    {
        Create,
        Alter
    }
}
