namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	#region QuotingStyle
	/// <summary>
	/// The two ways of writing a delimited identifier: [name] or "name".
	/// </summary>
	public enum QuotingStyle
	{
		SquareBrackets,
		DoubleQuotes,
		// Names the rewriter's refactorings use for the T-SQL style, [name].
		Tsql = SquareBrackets,
		Standard = SquareBrackets,
		Automatic = SquareBrackets,
		Never = SquareBrackets,
		None = SquareBrackets,
		DoNoQuote = SquareBrackets
	}
	#endregion
}
