/*
 * Boolean negation node that must have exactly one child, its LHS. Its operands come from Node's
 * default list of child nodes.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class LogicalNot : Node
	{
		#region Overrides of Cacheable

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                if (getFirstChild() == null || getFirstChild().getNextSibling() != null)
	                return this;
                // The operand must be boolean or a Function. A Function passes without its
                // IsBoolean being read, so a Function reporting false is still accepted.
                if (!LHS.IsBoolean && !(LHS is Function))
                    return this;
            }
            return result;
        }

		#endregion

		#region Overrides of Node

        public override bool IsBoolean
        {
            get { return true; }
        }

		#endregion

		#region Public Fields/Properties

        public Node LHS
        {
            get
            {
                return (Node)getFirstChild();
            }
        }

		#endregion
	}
}
