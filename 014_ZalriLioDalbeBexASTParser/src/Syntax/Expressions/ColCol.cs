/*
 * Serializable tree node with no operands: both AppliesTo and its cache hook return null.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class ColCol : Node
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
