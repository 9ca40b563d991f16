namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Completion Key for entry into CandidateList
	/// </summary>
	public enum CompletionKey
	{
		/// <summary>
		/// Selected by hitting Enter key
		/// </summary>
		Enter,
		/// <summary>
		/// Selected by hitting the Spacebar key
		/// </summary>
		Spacebar,
		/// <summary>
		/// Selected by hitting the Tab key
		/// </summary>
		Tab,
		/// <summary>
		/// Selected by hitting an Open Parenthesis key (()
		/// </summary>
		OpenParenthesis,
		/// <summary>
		/// Selected by hitting a Closing Parenthesis key ())
		/// </summary>
		ClosingParenthesis,
		/// <summary>
		/// Selected by hitting a Dot key
		/// </summary>
		Dot,
		/// <summary>
		/// Selected by hitting a Comma key
		/// </summary>
		Comma,
		/// <summary>
		/// Selected by hitting a Closing Square Brace key (])
		/// </summary>
		ClosingSquareBrace,
		/// <summary>
		/// Selected by clicking an item in the Candidate List
		/// </summary>
		MouseClick
	}
}
