using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleCollection
{
	/// <summary>
	///     This is similar to an alignment, but doesn't actually affect any tokens.
	///     Useful to indicate to rules (e.g., comment wrapper) that a token is at the end of a fake token range.
	///     i.e., the token itself isn't being changed, but it's important to let the wrapper know to treat it as the end of a token range.
	/// </summary>
	public class TokenAnchor
	{
		public TSqlParserToken Token { get; private set; }
		public int Length { get; private set; }

		public TokenAnchor(TSqlParserToken token, int length)
		{
			Token = token;
			Length = length;
		}
	}
}
