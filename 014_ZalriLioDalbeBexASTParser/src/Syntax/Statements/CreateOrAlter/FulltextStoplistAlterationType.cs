namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum FulltextStoplistAlterationType
	{
		/// <summary>
		/// Unknown is zero, so an unset field is not read as AddWord.
		/// </summary>
		Unknown,
		AddWord,
		DropWord,
		DropLanguage,
		DropAll,
		// The names the folder reader uses: ADD 'word' and DROP 'word'.
		Add = AddWord,
		Drop = DropWord
	}
}
