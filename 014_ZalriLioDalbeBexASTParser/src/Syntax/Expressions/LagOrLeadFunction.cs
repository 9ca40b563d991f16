/*
 * Checks the null-handling tokens of a function node. When the second child is IGNORE_NULLS or
 * RESPECT_NULLS, the third must be NULLS, or the node is malformed.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class LagOrLeadFunction : Node
	{
		private const int IGNORE_NULLS = 1317;
		private const int NULLS = 1318;
		private const int RESPECT_NULLS = 1319;

		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			// Short-circuit evaluation means HasNulls, which reads the third child, is evaluated
			// only once IGNORE_NULLS or RESPECT_NULLS has been seen.
			if (result == null && HasIgnoreOrRespect && !HasNulls)
				return this;
			return result;
		}

		#endregion
		private bool HasIgnoreOrRespect
		{
			get { return HasIgnore || HasRespect; }
		}

		private bool HasIgnore
		{
			get { return getFirstChild().getNextSibling().Type == IGNORE_NULLS; }
		}

		private bool HasRespect
		{
			get { return getFirstChild().getNextSibling().Type == RESPECT_NULLS; }
		}

		private bool HasNulls
		{
			get { return getFirstChild().getNextSibling().getNextSibling().Type == NULLS; }
		}
	}
}
