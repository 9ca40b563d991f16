/*
 * IIF node whose TrueCondition reads the third child and whose FalseCondition reads the second;
 * CacheAppliesTo reports both roots, the third child first.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public class IifFunction : Node
	{
		public Expression TrueCondition
		{
			get { return (Expression) FirstChild.NextSibling.NextSibling; }
		}

		public Expression FalseCondition
		{
			get { return (Expression) FirstChild.NextSibling; }
		}

		protected override Node[] CacheAppliesTo()
		{
			return new Node[]
				{
					TrueCondition.Root,
					FalseCondition.Root
				};
		}
	}
}
