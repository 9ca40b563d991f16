/*
 * Unknown comes last (2), so an unset value reads as Column.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterTableDropType
	public enum AlterTableDropType
	{
		Column,
		Constraint,
		Unknown
	}
	#endregion
}
