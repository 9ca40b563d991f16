/*
 * IS [NOT] DISTINCT FROM predicate with two operand children; it is always boolean, and IsNot
 * holds for the Is_Not_Distinct token.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class IsDistinctFrom : Node
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				Node left = (Node) FirstChild;
				if(left == null)
					return this;
				// Both operands must be present; a third child is not checked.
				if((Node) left.NextSibling == null)
					return this;
			}
			return tmp;
		}

		protected override Node[] CacheAppliesTo()
		{
			return new Node[] { LHS, RHS };
		}

		public Node LHS
		{
			get { return (Node) FirstChild; }
		}

		public Node RHS
		{
			get { return (Node) LHS.NextSibling; }
		}

		public bool IsNot
		{
			get { return Type == SQLTokenTypes.Is_Not_Distinct; }
		}

		public override bool IsBoolean
		{
			get { return true; }
		}
	}
}
