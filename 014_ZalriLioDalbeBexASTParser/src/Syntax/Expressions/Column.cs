/*
 * Column reference node whose CheckStructure requires exactly one child of token type Name, which
 * ColumnName then returns.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class Column : Node
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				antlr.collections.AST name = FirstChild;
				// Flags a column with no children, with a child that is not a Name, or with any
				// extra sibling after that child.
				if(name == null)
					return this;
				if(name.Type != SQLTokenTypes.Name)
					return this;
				if(name.NextSibling != null)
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

		public Name ColumnName
		{
			get { return (Name) FirstChild; }
		}
	}
}
