/*
 * Tree node that reports no operands; Function accepts it as an argument.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public class ChangeTableParameter : Node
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
