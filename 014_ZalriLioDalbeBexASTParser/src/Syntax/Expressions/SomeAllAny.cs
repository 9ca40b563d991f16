/*
 * Node that reports IsBoolean true; its operands and checks otherwise come from Node.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public class SomeAllAny : Node
	{
		#region Overrides of Node

        public override bool IsBoolean
        {
            get { return true; }
        }

		#endregion
	}
}
