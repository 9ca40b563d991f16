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
	}

}
