/*
 * Only one SET option is known; UNKNOWN is 0, the default.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	public enum AlterTableSetType
	{
		UNKNOWN,
		LOCK_ESCALATION
	}
}
