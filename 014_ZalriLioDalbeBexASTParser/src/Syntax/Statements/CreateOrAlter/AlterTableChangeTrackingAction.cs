/*
 * Unknown comes last (2), so an unset value reads as Enable.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterTableChangeTrackingAction
	public enum AlterTableChangeTrackingAction
	{
		Enable,
		Disable,
		Unknown
	}
	#endregion
}
