/*
 * Node of a linked structure with sibling links (Previous, Next) and a Child link, carrying a
 * value and an sbyte Level. SetNext and SetChild both point the new node's Previous back here, so
 * Previous leads either to the preceding sibling or to the parent.
 */
namespace GraphLayout
{
	internal class LinkedNode
	{
		internal LinkedNode Previous;

		internal LinkedNode Next;

		internal LinkedNode Child;

		internal object Value;

		internal sbyte Level;

		public LinkedNode(object value)
		{
			this.Value = value;
		}

		internal virtual void SetNext(LinkedNode node)
		{
			this.Next = node;
			if (node != null)
			{
				node.Previous = this;
			}
		}

		internal virtual void SetChild(LinkedNode node)
		{
			this.Child = node;
			if (node != null)
			{
				node.Previous = this;
			}
		}

		public virtual LinkedNode GetNext()
		{
			return this.Next;
		}

		public virtual LinkedNode GetChild()
		{
			return this.Child;
		}

		public override string ToString()
		{
			// Shows the value and Level separated by " / ".
			return this.Value.ToString() + " / " + this.Level;
		}
	}
}
