/*
 * IN predicate made of a non-boolean term followed either by one Query child or by a list of
 * Expression children; IsNot separates NOT IN from IN.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class In : Node
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				antlr.collections.AST term = FirstChild;
				if(term == null)
					return this;
				antlr.collections.AST insideIn = term.NextSibling;
				if(insideIn == null)
					return this;
				if(((Node) term).IsBoolean)
					return this;
				// In list form every sibling after the term must be an Expression, while a Query
				// must stand alone.
				if(insideIn.Type != SQLTokenTypes.Query)
				{
					for(; insideIn != null; insideIn = insideIn.NextSibling)
						if(insideIn.Type != SQLTokenTypes.Expression)
							return this;
				}
				else if(insideIn.NextSibling != null)
					return this;
			}

			return tmp;
		}

		protected override Node[] CacheAppliesTo()
		{
			IList<Node> returnValue = new List<Node>();
			antlr.collections.AST left = FirstChild;
			returnValue.Add((Node) left);
			left = left.NextSibling;
			// For a list, each Expression contributes its first child after the term, so x IN (1,
			// 2) yields three nodes; for a subquery only the term is reported.
			if(left.Type == SQLTokenTypes.Expression)
			{
				for(; left != null; left = left.NextSibling)
					returnValue.Add((Node) (left.FirstChild));
			}
			Node[] retVal = new Node[returnValue.Count];
			returnValue.CopyTo(retVal, 0);
			return retVal;
		}

		public bool IsNot
		{
			get { return Type == SQLTokenTypes.Not_In; }
		}

		public override bool IsBoolean
		{
			get { return true; }
		}
	}
}
