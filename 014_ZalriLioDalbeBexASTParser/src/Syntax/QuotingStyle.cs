namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	#region QuotingStyle
	/// <summary>
	/// The two ways of writing a delimited identifier: [name] or "name".
	/// </summary>
	public enum QuotingStyle
	{
		SquareBrackets,
		DoubleQuotes
	}
	#endregion
}
