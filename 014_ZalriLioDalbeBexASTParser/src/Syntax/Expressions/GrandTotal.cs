/*
 * Serializable tree node with no operands; AppliesTo and its cache hook both return null.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class GrandTotal : Node
	{
		protected override Node[] CacheAppliesTo()
		{
			return null;
		}

		public override Node[] AppliesTo
		{
			get { return null; }
		}
	}
}
