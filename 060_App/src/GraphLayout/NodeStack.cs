/*
 * Holds the tree nodes that IntervalTree.Query has yet to visit, as a linked stack; count drives
 * IsEmpty.
 */
namespace GraphLayout
{
	internal class NodeStack
	{
		private int count;

		private StackLink top;

		public NodeStack()
		{
			this.count = 0;
			this.top = null;
		}

		public virtual void Push(IntervalNode node)
		{
			StackLink previousTop = this.top;
			this.top = new StackLink(node);
			this.top.next = previousTop;
			this.count++;
		}

		/// <summary>
		/// The stack must not be empty; Query checks IsEmpty before popping.
		/// </summary>
		public virtual IntervalNode Pop()
		{
			StackLink link = this.top;
			this.top = link.next;
			this.count--;
			return link.node;
		}

		public virtual bool IsEmpty()
		{
			bool result;
			if (this.count > 0)
			{
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}
	}
}
