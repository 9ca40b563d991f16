/*
 * Function call node whose first child is the function name and whose second child is an ArgList.
 * CheckStructure validates that shape and each argument. CacheAppliesTo collects the argument
 * expressions and records whether ALL or DISTINCT was used. AppliesTo, IsAll and IsDistinct call
 * CacheChildren before reading those cached results.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class Function : Node
	{
		/// <summary>
		/// Set by CacheAppliesTo and read through IsAll and IsDistinct.
		/// </summary>
		private bool m_IsAll;
		private bool m_IsDistinct;

		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				antlr.collections.AST funcName = FirstChild;
				if(funcName == null)
					return this;
				antlr.collections.AST args = funcName.NextSibling;
				if(args == null)
					return this;
				if(args.NextSibling != null)
					return this;
				// The name may be a plain name or the IDENTITY keyword token.
				switch(funcName.Type)
				{
					case SQLTokenTypes.Name :
					case SQLTokenTypes.Identity :
						break;
					default :
						return this;
				}
				if(args.Type != SQLTokenTypes.ArgList)
					return this;
				bool hasQualifier = false;
				int index = 0;
				for(antlr.collections.AST arg = args.FirstChild; arg != null; arg = arg.NextSibling)
				{
					index++;
					antlr.collections.AST expression = arg;
					// An ALL or DISTINCT wrapper is unwrapped so its inner argument is checked
					// like the others.
					switch(arg.Type)
					{
						case SQLTokenTypes.Function_AllArg:
						case SQLTokenTypes.Function_DistinctArg:
							hasQualifier = true;
							expression = arg.FirstChild;
							break;
					}
					if((expression == null)
					   || (expression.Type != SQLTokenTypes.Star
					       && expression.Type != SQLTokenTypes.Expression
					       && expression.Type != SQLTokenTypes.Variable
					       && !(expression is ChangeTableParameter)))
						return this;
				}
				// A qualifier allows only one argument: COUNT(DISTINCT x) gives index 1 and
				// passes, while two arguments with any qualifier give index 2 and are flagged.
				if(hasQualifier && index != 1)
					return this;
			}
			return tmp;
		}

		protected override Node[] CacheAppliesTo()
		{
			// The argument list is the second child, and its children are the arguments.
			antlr.collections.AST firstChild = FirstChild.NextSibling.FirstChild;
			Node[] returnValue = null;
			// Both flags are reset so each recomputation starts clean.
			m_IsAll = m_IsDistinct = false;
			if(firstChild != null)
			{
				IList<Node> contents = new List<Node>();
				for(; firstChild != null; firstChild = firstChild.NextSibling)
				{
					antlr.collections.AST item = firstChild;
					if(firstChild.Type == SQLTokenTypes.Function_AllArg)
					{
						item = firstChild.FirstChild;
						m_IsAll = true;
					}
					else if(firstChild.Type == SQLTokenTypes.Function_DistinctArg)
					{
						item = firstChild.FirstChild;
						m_IsDistinct = true;
					}
					// Only Expression arguments contribute, through their first child. Star and
					// variable arguments are skipped, so f(*, @v) yields an empty array, and a
					// call with no arguments yields null.
					if(item.Type == SQLTokenTypes.Expression)
						contents.Add((Node) (item.FirstChild));
					// implicit else don't add to the list
				}
				returnValue = new Node[contents.Count];
				contents.CopyTo(returnValue, 0);
			}
			return returnValue;
		}

		public override Node[] AppliesTo
		{
			get
			{
				if(Cache == null)
					CacheChildren();
				return ((NodeCache) Cache).AppliesTo;
			}
		}

		public bool IsEverything
		{
			get
			{
				antlr.collections.AST args = FirstChild == null ? null : FirstChild.NextSibling;
				antlr.collections.AST fc = args == null ? null : args.FirstChild;
				// The parser gives a star argument, as in COUNT(*), as an Everything node.
				return fc != null && (fc.Type == SQLTokenTypes.Star || fc.Type == StructureParserTokenTypes.Everything);
			}
		}

		public bool IsAll
		{
			get
			{
				CacheChildren();
				return m_IsAll;
			}
		}

		public bool IsDistinct
		{
			get
			{
				CacheChildren();
				return m_IsDistinct;
			}
		}

		public Name FunctionName
		{
			get { return (Name) FirstChild; }
		}
	}
}
