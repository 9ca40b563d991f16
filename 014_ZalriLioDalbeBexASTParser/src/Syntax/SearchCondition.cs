using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// Search Condition - a Where clause, where it's in WHERE .. EXISTS (subquery)
	/// </summary>
	[Serializable]
	public class SearchCondition : Expression
	{
		/// <summary>
		/// Override the error checking to require a boolean expression or a function call.
		/// </summary>
		/// <returns></returns>
		public override AST CheckStructure()
		{
			AST exceptions = base.CheckStructure();
			if (exceptions == null)
			{
                // Base checks run first; a first child that is neither boolean nor a function call
                // flags this node, while a missing or non-Node child passes.
                var childNode = getFirstChild() as Syntax.Expressions.Node;
                if (childNode != null && !childNode.IsBoolean && (!(childNode is Syntax.Expressions.Function)))
                {
					// Returning this node marks it as the place of the structural error.
					return this;
                }
			}

			return exceptions;
		}
	}
}
