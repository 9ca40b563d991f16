/*
 * Holds one node of a circular doubly linked list of PlanarEdge values, and the splicing steps
 * PlanarEdgeList builds on. List order runs along previous links, so InsertEdgeBefore called on
 * the last node puts the new node after it in list order.
 */
namespace GraphLayout
{
	/// <summary>
	/// Node of PlanarEdgeList. Unlink leaves its own pointers in place.
	/// </summary>
	internal class EdgeNode
	{
		internal PlanarEdge edge;

		internal EdgeNode previous;

		internal EdgeNode next;

		internal EdgeNode(PlanarEdge edge, EdgeNode previous, EdgeNode next)
		{
			this.edge = edge;
			this.previous = previous;
			this.next = next;
		}

		internal virtual PlanarEdge GetEdge()
		{
			return this.edge;
		}

		internal virtual void SetPrevious(EdgeNode node)
		{
			this.previous = node;
		}

		internal virtual void SetNext(EdgeNode node)
		{
			this.next = node;
		}

		internal virtual EdgeNode GetPrevious()
		{
			return this.previous;
		}

		internal virtual EdgeNode GetNext()
		{
			return this.next;
		}

		internal virtual void Unlink()
		{
			this.previous.SetNext(this.next);
			this.next.SetPrevious(this.previous);
		}

		internal virtual void InsertNodeBefore(EdgeNode node)
		{
			node.SetPrevious(this.previous);
			node.SetNext(this);
			this.previous.SetNext(node);
			this.SetPrevious(node);
		}

		/// <summary>
		/// Places the given list's nodes between this node and its previous node, keeping their
		/// order. Called on the last node this appends; called on the sentinel it prepends. The
		/// given list's sentinel keeps its old links.
		/// </summary>
		internal virtual void SpliceFromList(PlanarEdgeList list)
		{
			if (!list.IsEmpty())
			{
				this.previous.SetNext(list.GetLastNode());
				list.GetLastNode().SetPrevious(this.previous);
				this.SetPrevious(list.GetFirstNode());
				list.GetFirstNode().SetNext(this);
			}
		}

		internal virtual EdgeNode InsertEdgeBefore(PlanarEdge value)
		{
			EdgeNode node = new EdgeNode(value, this.previous, this);
			this.previous.SetNext(node);
			this.SetPrevious(node);
			return node;
		}
	}
}
