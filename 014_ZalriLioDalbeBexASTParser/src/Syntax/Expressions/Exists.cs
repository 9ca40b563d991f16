/*
 * EXISTS predicate that wraps one SELECT statement and is always boolean.
 */
using System;

using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class Exists : Node
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				// An empty node returns null here, so it passes the check.
				if(FirstChild == null)
					return null;
				// Otherwise the only child must be a SelectStatement, which is the type WhatExists
				// casts to.
				if(!(FirstChild is SelectStatement))
					return this;
				if(FirstChild.NextSibling != null)
					return this;
			}
			return tmp;
		}

		protected override Node[] CacheAppliesTo()
		{
			return null;
		}

		public override Node[] AppliesTo
		{
			get { return null; }
		}

		public override bool IsBoolean
		{
			get { return true; }
		}

		public SelectStatement WhatExists
		{
			get { return (SelectStatement) FirstChild; }
		}
	}
}
