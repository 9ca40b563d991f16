namespace antlr
{
	/// <summary>This interface allows any object to pretend it is
	/// a stream of tokens.  This interface is
	/// mostly used by ParserShared code (not directly
	/// by the user).
	/// </summary>
	public interface TokenStream
	{
		/// <summary>Return next token in the stream</summary>
		IToken nextToken();
	}
}
