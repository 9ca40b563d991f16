/*
 * Keeps Link objects in a doubly linked list with head, tail and count fields. Walks from head
 * follow GetPrevious, as in IndexOf, GetAt and the cursor's Advance. NodeListCursor walks the
 * links and exposes the current one as a Vertex or an Edge; both casts throw if the link is the
 * other kind.
 */
using System;
using GraphAlgorithms;

namespace GraphLayout
{
	internal class LinkList
	{
		public virtual int GetCount()
		{
			return this.count;
		}

		internal virtual bool IsEmpty()
		{
			return this.count == 0;
		}

		internal virtual Link GetHead()
		{
			return this.head;
		}

		internal virtual Link GetTail()
		{
			return this.tail;
		}

		internal virtual Link GetPreviousOf(Link link)
		{
			return link.GetPrevious();
		}

		internal virtual Link GetNextOf(Link link)
		{
			return link.GetNext();
		}

		public virtual void Append(Link link)
		{
			this.count++;
			link.SetNext(this.tail);
			link.SetPrevious(null);
			if (this.tail != null)
			{
				this.tail.SetPrevious(link);
				this.tail = link;
				return;
			}
			if (LinkList.SkipAppend)
			{
				this.count--;
				return;
			}
			this.tail = (this.head = link);
		}

		/// <summary>
		/// A null anchor falls back to Append. Position 1 places the link on the anchor's next side
		/// and makes it head if the anchor had no next. Any other position places it on the
		/// previous side and makes it tail if there was none.
		/// </summary>
		internal virtual void InsertRelative(Link link, Link anchor, int position)
		{
			if (anchor == null)
			{
				this.Append(link);
				return;
			}
			if (position == 1)
			{
				Link neighbor = anchor.GetNext();
				if (neighbor != null)
				{
					neighbor.SetPrevious(link);
				}
				else
				{
					this.head = link;
				}
				link.SetNext(neighbor);
				link.SetPrevious(anchor);
				anchor.SetNext(link);
			}
			else
			{
				Link neighbor = anchor.GetPrevious();
				if (neighbor != null)
				{
					neighbor.SetNext(link);
				}
				else
				{
					this.tail = link;
				}
				link.SetPrevious(neighbor);
				link.SetNext(anchor);
				anchor.SetPrevious(link);
			}
			this.count++;
		}

		/// <summary>
		/// Membership is not checked, and count drops even for a link from another list. The
		/// removed link keeps its own neighbor references.
		/// </summary>
		internal virtual void Remove(Link link)
		{
			Link previous = link.GetPrevious();
			Link next = link.GetNext();
			this.count--;
			if (previous != null)
			{
				previous.SetNext(next);
			}
			else
			{
				this.tail = next;
			}
			if (next != null)
			{
				next.SetPrevious(previous);
				return;
			}
			this.head = previous;
		}

		internal virtual Link GetFirst()
		{
			return this.head;
		}

		internal virtual Link GetLast()
		{
			return this.tail;
		}

		internal virtual bool Contains(Link link)
		{
			return this.IndexOf(link) > -1;
		}

		/// <summary>
		/// Runs a linear scan that returns −1 when the link is not found.
		/// </summary>
		internal virtual int IndexOf(Link link)
		{
			int index = 0;
			Link current = this.head;
			while (current != null)
			{
				if (current == link)
				{
					return index;
				}
				index++;
				current = current.GetPrevious();
			}
			return -1;
		}

		/// <summary>
		/// There is no bounds check. Index equal to count returns null, and a larger index throws
		/// NullReferenceException.
		/// </summary>
		internal virtual Link GetAt(int index)
		{
			Link current = this.head;
			for (int i = 0; i < index; i++)
			{
				current = current.GetPrevious();
			}
			return current;
		}

		/// <summary>
		/// Drops the list's references only, so the former links still point at each other.
		/// </summary>
		internal virtual void Clear()
		{
			this.head = null;
			this.tail = null;
			this.count = 0;
		}

		internal virtual LinkList.NodeListCursor GetEnumerator()
		{
			return new LinkList.NodeListCursor(this);
		}

		private Link head;

		private Link tail;

		private int count;

		internal static bool SkipAppend;

		internal class NodeListCursor : INodeCursor, IEdgeCursor
		{
			internal NodeListCursor(LinkList list)
			{
				this.list = list;
				this.current = this.list.head;
			}

			public virtual bool IsValid
			{
				get
				{
					return this.current != null;
				}
			}

			/// <summary>
			/// Throws NullReferenceException if called when IsValid is false.
			/// </summary>
			public virtual void Advance()
			{
				this.current = this.current.Previous;
			}

			public virtual void Remove2()
			{
				this.current = this.current.Next;
			}

			public virtual void Reset()
			{
				this.current = this.list.tail;
			}

			public virtual void Initialize()
			{
				this.current = this.list.head;
			}

			public virtual int Size
			{
				get
				{
					return this.list.count;
				}
			}

			public virtual object Current
			{
				get
				{
					return this.current;
				}
			}

			public virtual Vertex Node
			{
				get
				{
					return (Vertex)this.current;
				}
			}

			public virtual Edge Edge
			{
				get
				{
					return (Edge)this.current;
				}
			}

			/// <summary>
			/// Wraps from the end back to head. MoveBackwardWrap wraps to tail instead.
			/// </summary>
			public virtual void MoveForwardWrap()
			{
				this.Advance();
				if (!this.IsValid)
				{
					this.Initialize();
				}
			}

			public virtual void MoveBackwardWrap()
			{
				this.Remove2();
				if (!this.IsValid)
				{
					this.Reset();
				}
			}

			private Link current;

			private readonly LinkList list;
		}
	}
}
