/*
 * Keeps PlanarEdge values in a circular doubly linked list around one sentinel that holds a null
 * edge. Order runs along previous links: sentinel.previous is the first node and sentinel.next is
 * the last, and appends go between the last node and the sentinel. Because the sentinel's edge is
 * null, PeekFirst and PeekLast return null on an empty list, and Vertex2's reach checks test for
 * that.
 */
using Collections;
using System;

namespace GraphLayout
{
	internal class PlanarEdgeList
	{
		internal EdgeNode sentinel;

		/// <summary>
		/// An empty list is the sentinel pointing at itself both ways.
		/// </summary>
		internal PlanarEdgeList()
		{
			this.sentinel = new EdgeNode(null, null, null);
			this.sentinel.SetPrevious(this.sentinel);
			this.sentinel.SetNext(this.sentinel);
		}

		internal virtual bool IsEmpty()
		{
			return this.sentinel.GetPrevious() == this.sentinel;
		}

		public virtual IObjectIterator GetIterator()
		{
			return new PlanarEdgeList.EdgeListIterator(this);
		}

		/// <summary>
		/// Like AppendEdge, this appends a new node for edge and returns it.
		/// </summary>
		internal virtual EdgeNode FindNode(PlanarEdge edge)
		{
			return this.sentinel.next.InsertEdgeBefore(edge);
		}

		internal virtual void AppendNode(EdgeNode node)
		{
			this.sentinel.next.InsertNodeBefore(node);
		}

		internal virtual EdgeNode AppendEdge(PlanarEdge edge)
		{
			return this.sentinel.next.InsertEdgeBefore(edge);
		}

		/// <summary>
		/// Unlinks the node from the list.
		/// </summary>
		internal virtual void RemoveNode(EdgeNode node)
		{
			node.Unlink();
		}

		/// <summary>
		/// An empty given list leaves this list unchanged.
		/// </summary>
		internal virtual void AppendList(PlanarEdgeList list)
		{
			this.GetLastNode().SpliceFromList(list);
		}

		internal virtual void PrependList(PlanarEdgeList list)
		{
			this.sentinel.SpliceFromList(list);
		}

		internal virtual void AppendReversed(PlanarEdgeList list)
		{
			list.ReverseOrder();
			this.AppendList(list);
		}

		internal virtual void PrependReversed(PlanarEdgeList list)
		{
			list.ReverseOrder();
			this.PrependList(list);
		}

		internal virtual EdgeNode GetFirstNode()
		{
			return this.sentinel.previous;
		}

		internal virtual EdgeNode GetLastNode()
		{
			return this.sentinel.next;
		}

		/// <summary>
		/// Throws on an empty list instead of returning the sentinel's null edge.
		/// </summary>
		internal virtual PlanarEdge PopFirst()
		{
			EdgeNode node = this.sentinel.previous;
			if (node != this.sentinel)
			{
				PlanarEdge result = node.GetEdge();
				node.Unlink();
				return result;
			}
			throw new Exception("List is empty! Cannot remove any elements!");
		}

		internal virtual PlanarEdge PopLast()
		{
			EdgeNode node = this.sentinel.next;
			if (node != this.sentinel)
			{
				PlanarEdge result = node.GetEdge();
				node.Unlink();
				return result;
			}
			throw new Exception("List is empty! Cannot remove any elements!");
		}

		internal virtual PlanarEdge PeekFirst()
		{
			return this.sentinel.previous.GetEdge();
		}

		internal virtual PlanarEdge PeekLast()
		{
			return this.sentinel.next.GetEdge();
		}

		/// <summary>
		/// Swaps previous and next on every node, the sentinel included, then moves on through the
		/// old previous link, so first and last trade places.
		/// </summary>
		internal virtual void ReverseOrder()
		{
			EdgeNode previous = null;
			EdgeNode node = this.sentinel;
			do
			{
				previous = node.GetPrevious();
				node.SetPrevious(node.GetNext());
				node.SetNext(previous);
				node = node.GetNext();
			}
			while (node != this.sentinel);
		}

		public override string ToString()
		{
			string text = "[";
			for (IObjectIterator iterator = this.GetIterator(); iterator.HasNext; text = text + "(" + iterator.Next().ToString() + ")")
			{
				if (text != "[")
				{
					text += ", ";
				}
			}
			return text + "]";
		}

		/// <summary>
		/// Starts at the sentinel and follows previous links, yielding edges first to last.
		/// </summary>
		private sealed class EdgeListIterator : IObjectIterator
		{
			internal EdgeNode currentNode;

			private readonly PlanarEdgeList list;

			public EdgeListIterator(PlanarEdgeList list)
			{
				this.list = list;
				this.currentNode = this.list.sentinel;
			}

			public bool HasNext
			{
				get
				{
					return this.currentNode.previous != this.list.sentinel;
				}
			}

			public object Next()
			{
				this.currentNode = this.currentNode.previous;
				return this.currentNode.GetEdge();
			}

			/// <summary>
			/// Moves back to the node before the removed one, so the next call to Next returns the
			/// node after it.
			/// </summary>
			public void Remove()
			{
				EdgeNode node = this.currentNode.next;
				this.currentNode.Unlink();
				this.currentNode = node;
			}
		}
	}
}
