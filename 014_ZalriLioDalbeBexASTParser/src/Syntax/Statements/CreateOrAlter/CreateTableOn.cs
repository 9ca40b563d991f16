namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region CreateTableOn
	/// <summary>Signifies what to create a table which constraint is located on</summary>
	public enum CreateTableOn
	{
		/// <summary>ParserInternalUseOnly:CreateWhereError</summary>
		Unknown,
		/// <summary>ParserInternalUseOnly:CreateTable_CreateWhere_NotSet</summary>
		NotApplicable,
		/// <summary>Create this constraint on the default scheme</summary>
		Default,
		/// <summary>Create this constraint on the specified partition scheme (the column list also needs to be provided)</summary>
		Partition,
		/// <summary>Create this constraint on the specified filegroup</summary>
		Filegroup
	}
	#endregion
}
