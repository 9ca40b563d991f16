/*
 * Turns a boolean prefer-break option into either a chosen break token or a break type.
 */
using Format.Engine.Formatting.Options;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal static class OptionHelpers
	{
		public static TSqlParserToken PreferBreakToken(this bool preferBreakOption, TSqlParserToken beforeToken,
			TSqlParserToken afterToken)
		{
			// The before token is used only when the option is set and that token exists;
			// otherwise the after token is returned, even if null.
			if (preferBreakOption && beforeToken != null)
			{
				return beforeToken;
			}
			return afterToken;
		}

		public static BreakType AsBreakOption(this bool preferBreakOption)
		{
			return preferBreakOption ? BreakType.ChopAlways : BreakType.Never;
		}
	}
}
