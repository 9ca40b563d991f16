namespace ZalriLio.DalbeBex.ASTParser.Syntax.General
{
	#region ColumnOrdering
	/// <summary>
	/// Indicates whether a column ordering was ascending (ASC) or descending (DESC)
	/// </summary>
	public enum ColumnOrdering
	{
		/// <summary>
		/// For those cases where you simply didn't specify
		/// </summary>
		NotSpecified,
		/// <summary>
		/// ASC
		/// </summary>
		Ascending,
		/// <summary>
		/// DESC
		/// </summary>
		Descending,
		/// <summary>
		/// ParserInternalUseOnly:ColumnOrdering_Unknown
		/// </summary>
		Unknown
	}
	#endregion
}
