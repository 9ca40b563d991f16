/*
 * A running context that handles the lexer's current token and returns a ScriptContextUpdate.
 */
namespace ZalriLio.Oracle.BatchSplitting
{
	interface IScriptContext
	{
		string Name { get; }
		bool IsSqlPlus { get; }
		ScriptContextUpdate HandleCurrentToken(SimpleSqlLexer lexer);
	}
}
