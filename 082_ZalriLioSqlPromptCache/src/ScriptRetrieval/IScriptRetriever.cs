/*
 * Fetches an object's script by object id, with a separate method for database triggers.
 */
namespace ZalriLio.SqlPrompt.Cache.ScriptRetrieval
{
  internal interface IScriptRetriever
  {
    string GetScriptForDatabaseTrigger(int objectId);
    string GetScript(int objectId, string commentsTable);
  }
}
