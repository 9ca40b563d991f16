/*
 * Dotted-name node whose Lhs is the first child and whose Rhs is the child after it.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class Dot : Node
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				antlr.collections.AST lhs = FirstChild;
				// Flags a node with a single child; a node with no children passes this check.
				if(lhs != null && lhs.NextSibling == null)
					return this;
			}
			return tmp;
		}

		public Element Lhs
		{
			get { return FirstChild; }
		}

		public Element Rhs
		{
			get { return Lhs == null ? null : Lhs.NextSibling; }
		}
	}
}
