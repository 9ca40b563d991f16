namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{
	public interface IFormattableCharSource
	{

		char Current
		{
			get;
		}
		/// <summary>
		/// One character of lookahead past Current.
		/// </summary>
		char Next
		{
			get;
		}
		bool MoveNext();
		/// <summary>
		/// The characters read since the last token, through Current, form one token of this type.
		/// </summary>
		void FoundNextToken(ZalriLio.Compare.CommonUI.Interfaces.LexerService.FormattingType ft);
	}

}
