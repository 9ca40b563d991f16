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
		// Names the rewriter's refactorings use: the T-SQL style, [name], and leaving names as they are.
		Never,
		Tsql = SquareBrackets,
		Standard = SquareBrackets,
		Automatic = SquareBrackets,
		None = Never,
		DoNoQuote = Never
	}
	#endregion
}
