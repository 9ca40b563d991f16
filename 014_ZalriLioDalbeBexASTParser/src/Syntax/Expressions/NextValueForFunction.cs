/*
 * Node whose first child is read as the sequence Name. It exposes no operands and caches none.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public class NextValueForFunction : Node 
	{
		public Name SequenceName
		{
			get { return (Name) getFirstChild(); }
		}

		#region Overrides of Node

		public override Node[] AppliesTo
		{
			get { return null; }
		}

		protected override Node[] CacheAppliesTo()
		{
			return null;
		}

		#endregion
	}
}
