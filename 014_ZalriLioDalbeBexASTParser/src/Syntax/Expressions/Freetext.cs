/*
 * FREETEXT predicate that tightens the shared checks: a literal search term must carry the
 * StringValue flag.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public sealed class Freetext : ContainsFreetextSuperClass
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				antlr.collections.AST col = FirstChild;
				if(col == null)
					return this;
				antlr.collections.AST thingToSearchFor = col.NextSibling;
				if(thingToSearchFor == null)
					return this;
				// Variables are not type-checked here; only a Constant without the StringValue bit
				// is flagged.
				if(thingToSearchFor is Constant && (((Constant) thingToSearchFor).ConstantType & ConstantType.StringValue) == 0)
					return this;
			}
			return tmp;
		}
	}
}
