/*
 * Node with default behaviour: its operands are all its Node children.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public class PercentileFunction : Node
	{
	}
}
