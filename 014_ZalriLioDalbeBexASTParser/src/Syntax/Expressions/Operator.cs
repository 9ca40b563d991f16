/*
 * Binary node that must not be boolean. CheckStructure returns this node when IsBoolean is true
 * for the node itself or for either of its LHS and RHS sides.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
    public class Operator : Binary
	{
		#region Overrides of Cacheable

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                if (IsBoolean)
                    return this;
                if (LHS.IsBoolean)
                    return this;
                if (RHS.IsBoolean)
                    return this;
            }
            return result;
        }

		#endregion
	}
}
