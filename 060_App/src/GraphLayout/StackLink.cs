/*
 * Forms one cell of NodeStack: next points to the link below, and node holds the entry.
 */
namespace GraphLayout
{
	internal class StackLink
	{
		protected internal StackLink next;

		protected internal IntervalNode node;

		public StackLink()
		{
			this.next = null;
			this.node = null;
		}

		public StackLink(IntervalNode node)
		{
			this.next = null;
			this.node = node;
		}
	}
}
