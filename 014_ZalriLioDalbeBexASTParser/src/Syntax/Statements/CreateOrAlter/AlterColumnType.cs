/*
 * Kind of column change; Unknown is 0, then Add, Drop and DataType.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterColumnType
	public enum AlterColumnType
	{
		Unknown,
		Add,
		Drop,
		DataType
	}
	#endregion
}
