/*
 * Boolean test node over one operand. IsNot is true when the node's token type is NOTNULL.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class IsNull : Node
	{
		private const int NOTNULL = 104;

		#region Overrides of Cacheable

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                var firstChild = getFirstChild();
	            // Exactly one child is required; no child or a second child makes the node
	            // malformed.
	            if (firstChild == null || firstChild.getNextSibling() != null)
		            return this;

                // The single operand must not itself be boolean.
                if (LHS.IsBoolean)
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

        public bool IsNot
        {
            get { return Type == NOTNULL; }
        }
		#endregion
	}
}
