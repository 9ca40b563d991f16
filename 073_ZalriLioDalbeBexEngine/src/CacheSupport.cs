internal sealed partial class CacheSupport
{
	/// <summary>
	/// Read-only record pairing a token's text with its start index and kind; the fields are set
	/// only by the constructor, so a default Token has a null Value.
	/// </summary>
	internal struct Token
	{
		/// <summary>
		/// The type parameter is stored as Kind.
		/// </summary>
		internal Token(int startIndex, string value, CacheSupport.TokenKind type)
		{
            this.startIndex = startIndex;
            this.value = value;
            this.kind = type;
		}
		internal int StartIndex
		{
			get { return startIndex; }
		}
		internal string Value
		{
			get { return value; }
		}
		internal CacheSupport.TokenKind Kind
		{
			get { return kind; }
		}
		private int startIndex;
		private string value;
		private CacheSupport.TokenKind kind;
	}
}
