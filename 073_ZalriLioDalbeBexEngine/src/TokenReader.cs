internal sealed partial class TokenReader
{
	/// <summary>
	/// Read-only token value that records its start offset, its text and its kind, all set once by
	/// the constructor.
	/// </summary>
	internal struct Token
	{
		private int startIndex;
		private string value;
		private TokenReader.TokenKind kind;
		internal Token(int startIndex, string value, TokenReader.TokenKind type)
		{
			this.startIndex = startIndex;
			this.value = value;
			this.kind = type;
		}
		internal int StartIndex
		{
			get
			{
				return this.startIndex;
			}
		}
		internal string Value
		{
			get
			{
				return this.value;
			}
		}
		internal TokenReader.TokenKind Kind
		{
			get
			{
				return this.kind;
			}
		}
	}
}
