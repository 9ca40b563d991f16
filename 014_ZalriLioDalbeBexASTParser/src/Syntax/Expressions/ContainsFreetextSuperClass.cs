/*
 * Shared base for full-text predicates whose children are a column spec, the search term and an
 * optional language. CheckStructure validates that shape. CacheChildren then stores the searched
 * columns in a private cache, once per node, and Columns fills that cache lazily on first read. A
 * star column spec means every column and leaves Columns null.
 */
using System;
using System.Collections.Generic;

using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public abstract class ContainsFreetextSuperClass : Node
	{
		/// <summary>
		/// Cache subclass that holds the column list; CreateCache supplies it, which is the type
		/// the casts in CacheChildren and Columns expect.
		/// </summary>
		private class TheCache : NodeCache
		{
			internal IList<Element> Columns;

			internal TheCache(ContainsFreetextSuperClass whichNode)
				: base(whichNode)
			{
			}
		}

		public override AST CheckStructure()
		{
			AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				AST col = FirstChild;
				if(col == null)
					return this;
				AST thingToSearchFor = col.NextSibling;
				if(thingToSearchFor == null)
					return this;
				if(!(thingToSearchFor is Constant) && !(thingToSearchFor is Variable))
					return this;
				AST lang = thingToSearchFor.NextSibling;
				// The column spec must be a star, a single name, a dotted name or a PROPERTY
				// clause.
				switch(col.Type)
				{
					case SQLTokenTypes.Star :
					case SQLTokenTypes.Name :
					case SQLTokenTypes.SpecialDot :
					case SQLTokenTypes.Contains_Property :
						break;
					default :
						return this;
				}
				if(lang != null)
				{
					Constant const_lang = lang as Constant;
					Variable v_lang	 = lang as Variable;
					if(const_lang == null && v_lang == null)
						return this;
					if(const_lang != null)
					{
						// A literal language must be a string, integer or hex constant; a variable
						// is accepted as is.
						if((const_lang.ConstantType & (ConstantType.AsciiStringLiteral | ConstantType.UnicodeStringLiteral | ConstantType.Integer | ConstantType.HexLiteral)) == 0)
							return this;
					}
				}
			}
			return tmp;
		}

		protected override ElementCache CreateCache()
		{
			return new TheCache(this);
		}

		public override void CacheChildren()
		{
			// Returns early so the column list is built only once per node.
			if(Cache != null)
				return;
			base.CacheChildren();
			TheCache cache = (TheCache) Cache;
			if(!IsEverything)
			{
				// A single name becomes a one-item list, and a PROPERTY clause contributes the
				// column beneath it.
				if(FirstChild.Type == SQLTokenTypes.Name)
					cache.Columns = new AstList(new Element[] { FirstChild });
				else if(FirstChild.Type == SQLTokenTypes.Contains_Property)
					cache.Columns = new AstList(new Element[] { FirstChild.FirstChild });
				else
					cache.Columns = new AstList(FirstChild);
			}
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

		public string Language
		{
			get
			{
				// The language is read only from a Constant third child; a variable or a missing
				// language yields an empty string.
				if(FirstChild.NextSibling.NextSibling is Constant)
				{
					Constant lang = (Constant) (FirstChild.NextSibling.NextSibling);
					return lang.StringValue;
				}
				else
					return String.Empty;
			}
		}

		public bool IsEverything
		{
			get { return FirstChild.Type == SQLTokenTypes.Star; }
		}

		public IList<Element> Columns
		{
			get
			{
				if(Cache == null)
					CacheChildren();
				return ((TheCache) Cache).Columns;
			}
		}

		public Element SearchCondition
		{
			get { return FirstChild.NextSibling; }
		}
	}
}
