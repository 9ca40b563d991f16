/*
 * Classifies a node by its token type into simple, extended or with-direction forms, each with its
 * own child layout, and reads the node's parts by position. In the simple form PartToBeTrimmed is
 * the second child. The extended form has ToTrimElement second and PartToBeTrimmed fourth. The
 * direction form has DirectionArgument second, ToTrimElement third and PartToBeTrimmed fifth. None
 * of these accessors reads the first child.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class TrimFunction : Node
	{
		private const int TRIMSIMPLE = 143;
		private const int TRIMFROM = 144;
		private const int TRIMFROMWITHDIRECTION = 145;

		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			if (result == null)
			{
				// An unknown token type is malformed before any positional read happens.
				if (TrimType == TrimType.Unknown)
					return this;
				if (TrimType == TrimType.Extended && (ToTrimElement == null || DirectionArgument != null))
					return this;
				if (TrimType == TrimType.Simple && (ToTrimElement != null || DirectionArgument != null))
					return this;
                // The direction form needs both ToTrimElement and DirectionArgument, and every
                // known form needs PartToBeTrimmed.
                if (TrimType == TrimType.WithDirectionArgument && (ToTrimElement == null || DirectionArgument == null))
					return this;
                if (PartToBeTrimmed == null)
                    return this;
			}
			return result;
		}

		#endregion

		public TrimType TrimType
		{
			get
			{
				switch(this.Type)
				{
					case TRIMSIMPLE:
						return TrimType.Simple;
					case TRIMFROM:
						return TrimType.Extended;
					case TRIMFROMWITHDIRECTION:
						return TrimType.WithDirectionArgument;
				}
				return TrimType.Unknown;
			}
		}

		public Element ToTrimElement
		{
			get
			{
				switch (TrimType)
				{
					case TrimType.Extended:
						return getFirstChild().getNextSibling() as Element;
					case TrimType.WithDirectionArgument:
                        return getFirstChild().getNextSibling().getNextSibling() as Element;
					default:
						return null;
				}
			}
		}

		public Element PartToBeTrimmed
		{
			get
			{
                switch (TrimType)
                {
                    case TrimType.Simple:
                        return getFirstChild().getNextSibling() as Element;
                    case TrimType.Extended:
                        return getFirstChild().getNextSibling().getNextSibling().getNextSibling() as Element;
                    case TrimType.WithDirectionArgument:
                        return getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling() as Element;
                    default:
                        return null;
                }
			}
		}

		public Element DirectionArgument
		{
			get
			{
                if (TrimType != TrimType.WithDirectionArgument)
                    return null;
                return getFirstChild().getNextSibling() as Element;
			}
		}
	}
}
