using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	#region ColumnType
	/// <summary>NOTE - filestream columns cannot be computed</summary>
	public enum ColumnType
	{
		/// <summary>
		/// Data is zero, so an unset field reads as a data column.
		/// </summary>
		Data,
		Computed
	}
	#endregion
}
