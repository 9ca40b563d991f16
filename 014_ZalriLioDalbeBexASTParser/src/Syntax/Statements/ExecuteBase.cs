/*
 * Common base type for EXECUTE statement nodes; it declares no members.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public abstract class ExecuteBase: Element
	{
	}
}
