/*
 * Boolean node whose CheckStructure always returns null. This skips every base check, including
 * Node's AppliesTo probe.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Match : Node
	{
		#region Overrides of Cacheable

        public override AST CheckStructure()
        {
            return null;
        }

		#endregion

		#region Overrides of Node

        public override bool IsBoolean
        {
            get { return true; }
        }

        #endregion
	}
}
