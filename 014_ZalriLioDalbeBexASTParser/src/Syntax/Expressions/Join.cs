/*
 * Marks a join node as boolean; its operands and structure checks come from Node.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Join : Node
	{
		#region Overrides of Node

        public override bool IsBoolean
        {
            get { return true; }
        }

		#endregion
	}
}
