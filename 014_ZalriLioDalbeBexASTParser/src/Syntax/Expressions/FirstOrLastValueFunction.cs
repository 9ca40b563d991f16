/*
 * Validates a null-handling clause: when the second child is an Ignore or Respect token, the third
 * child must be a Nulls token.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class FirstOrLastValueFunction : Node
	{
        public override antlr.collections.AST CheckStructure()
        {
			antlr.collections.AST tmp;

			// The clause helpers are read only after the base check passes, because && stops at
			// the first false operand.
			if ((tmp = base.CheckStructure()) == null && HasIgnoreOrRespect && !HasNulls)
				return this;

        	return tmp;
        }

		private bool HasIgnoreOrRespect
		{
			get { return HasIgnore || HasRespect; }
		}

		private bool HasIgnore
        {
			get { return FirstChild.NextSibling.Type == SQLTokenTypes.Ignore; }
        }

        private bool HasRespect
        {
			get { return FirstChild.NextSibling.Type == SQLTokenTypes.Respect; }
        }

		private bool HasNulls
		{
			get { return FirstChild.NextSibling.NextSibling.Type == SQLTokenTypes.Nulls; }
		}
	}
}
