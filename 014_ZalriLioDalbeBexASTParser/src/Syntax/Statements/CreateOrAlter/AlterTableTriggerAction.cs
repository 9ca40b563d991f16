/*
 * Unknown comes last (2), so an unset value reads as Enable.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region AlterTableTriggerAction
	public enum AlterTableTriggerAction
	{
		Enable,
		Disable,
		Unknown
	}
	#endregion
}
