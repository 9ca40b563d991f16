/*
 * A base node with Previous and Next references and an object slot array, which Allocate replaces
 * with a fresh array of the given size; Edge builds on it.
 */
namespace GraphAlgorithms
{
	internal class Link
	{
		internal Link Previous;
		internal Link Next;
		internal object[] Data;
		internal Link()
		{
		}
		internal Link(int size)
		{
			this.Allocate(size);
		}
		internal virtual void Allocate(int size)
		{
			this.Data = new object[size];
		}
		internal virtual Link GetPrevious()
		{
			return this.Previous;
		}
		internal virtual Link GetNext()
		{
			return this.Next;
		}
		internal virtual void SetPrevious(Link link)
		{
			this.Previous = link;
		}
		internal virtual void SetNext(Link link)
		{
			this.Next = link;
		}
	}
}
