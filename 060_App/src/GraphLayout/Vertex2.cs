/*
 * Models a vertex of the embedding that tracks a parent port, reach values and several lists used
 * while edges are merged into it. Its edges wait in a PlanarEdgeList, whose first and last entries
 * drive the checks HasReachTo, HasTrailingEdge and IsUnreachable. ConnectEdge and
 * FlushPendingEdges merge an edge's link ring into this vertex's ring and mark the edge done,
 * which unlinks it from its edge list. Back ports are read from the end by the Peek and Pop
 * methods.
 */
using Collections;
using System;

namespace GraphLayout
{
	/// <summary>
	/// PlanarVertex used during embedding: its rank is its traversal index, and minReach and lowReach are
	/// reach values, both starting at the index.
	/// </summary>
	internal class Vertex2 : PlanarVertex
	{
		private GraphAlgorithms.Vertex region;

		private PlanarEdgeList edges;

		private CircularLinkedList pendingEdges;

		private PlanarLink port;

		private CircularLinkedList frontPorts;

		private CircularLinkedList backPorts;

		private CircularLinkedList markers;

		private int index = -1;

		private int minReach = 2147483647;

		private int lowReach = 2147483647;

		internal Vertex2(GraphAlgorithms.Vertex region, int index, PlanarLink port)
		{
			this.region = null;
			this.edges = new PlanarEdgeList();
			this.frontPorts = new CircularLinkedList();
			this.backPorts = new CircularLinkedList();
			this.markers = null;
			this.region = region;
			this.index = index;
			this.lowReach = index;
			this.minReach = index;
			this.port = port;
		}

		public override string ToString()
		{
			if (this.links != null)
			{
				return Convert.ToString(this.Rank()) + ": " + this.links.ToString();
			}
			return Convert.ToString(this.Rank());
		}

		internal override string Name()
		{
			return Convert.ToString(this.Rank());
		}

		internal override Vertex2 Kind()
		{
			return this;
		}

		/// <summary>
		/// Appends a new node for edge, the same as AddEdgeNode.
		/// </summary>
		internal virtual EdgeNode GetEdgeNode(PlanarEdge edge)
		{
			return this.edges.FindNode(edge);
		}

		internal virtual EdgeNode AddEdgeNode(PlanarEdge edge)
		{
			return this.edges.AppendEdge(edge);
		}

		internal virtual PlanarEdgeList GetEdgeList()
		{
			return this.edges;
		}

		internal virtual CircularLinkedList GetFrontPorts()
		{
			return this.frontPorts;
		}

		/// <summary>
		/// Joins edge into this vertex. The far ends of edge's link on edgeSide and this vertex's
		/// link on vertexSide get a new link whose weight is the sum; for example, weights 2 and 3
		/// give 5. Edge's link ring is then spliced onto the front of this vertex's ring for side
		/// 0, or the back otherwise, and the new link is returned.
		/// </summary>
		internal virtual PlanarLink ConnectEdge(PlanarEdge edge, int edgeSide, int vertexSide)
		{
			PlanarLink edgeLink = edge.GetLink(edgeSide);
			if (edgeLink == null)
			{
				Console.Out.WriteLine("Error!");
			}
			PlanarVertex edgeEnd = edgeLink.OtherEnd(edge);
			int edgeEndSide = edgeEnd.SideOf(edgeLink, edgeSide ^ 1);
			PlanarLink vertexLink = this.GetLink(vertexSide);
			PlanarVertex vertexEnd = vertexLink.OtherEnd(this);
			// The shortcut is read before CreateLink runs. Afterwards it is disconnected from
			// vertexEnd on side 0 or connected on side 1.
			PlanarLink shortcut = vertexEnd.FindShortcut();
			int vertexEndSide = vertexEnd.SideOf(vertexLink, vertexSide ^ 1);
			PlanarLink result = PlanarEmbedder3.CreateLink(edgeEnd, vertexEnd, edgeEndSide, vertexEndSide, edgeLink.Weight() + vertexLink.Weight());
			if (shortcut != null)
			{
				if (vertexEndSide == 0)
				{
					vertexEnd.Disconnect(shortcut);
				}
				else if (vertexEndSide == 1)
				{
					vertexEnd.Connect(shortcut);
				}
			}
			edge.MarkDone();
			// When both sides match, the edge ring is reversed before the splice, so it joins in
			// the opposite order.
			if (edgeSide == vertexSide)
			{
				edge.Reverse();
			}
			if (vertexSide == 0)
			{
				this.links.PrependRing(edge.Links());
			}
			else
			{
				this.links.AppendRing(edge.Links());
			}
			return result;
		}

		internal virtual void AddPendingEdge(PlanarEdge edge)
		{
			if (this.pendingEdges == null)
			{
				this.pendingEdges = new CircularLinkedList();
			}
			this.pendingEdges.Add(edge);
		}

		/// <summary>
		/// Appends each pending edge's ring to the back of this vertex's ring in list order and
		/// marks the edge done; the pending list itself is not cleared.
		/// </summary>
		internal virtual void FlushPendingEdges()
		{
			if (this.pendingEdges != null)
			{
				IObjectIterator iterator = this.pendingEdges.GetIterator();
				while (iterator.HasNext)
				{
					PlanarEdge edge = (PlanarEdge)iterator.Next();
					this.links.AppendRing(edge.Links());
					edge.MarkDone();
				}
			}
		}

		internal virtual CircularLinkedList GetPendingEdges()
		{
			return this.pendingEdges;
		}

		internal override int Rank()
		{
			return this.index;
		}

		/// <summary>
		/// Any reach lowered earlier is dropped, since both reach values restart at the new index.
		/// </summary>
		internal virtual void ResetIndex(int value, PlanarLink parentPort)
		{
			this.index = value;
			this.minReach = value;
			this.lowReach = value;
			this.port = parentPort;
		}

		internal virtual GraphAlgorithms.Vertex GetRegion()
		{
			return this.region;
		}

		internal virtual PlanarLink GetPort()
		{
			return this.port;
		}

		/// <summary>
		/// A null port gives -1; otherwise the rank of the port's other end.
		/// </summary>
		internal virtual int GetParentIndex()
		{
			if (this.port == null)
			{
				return -1;
			}
			return this.port.OtherEnd(this).Rank();
		}

		/// <summary>
		/// Keeps lowReach at most minReach. Example: with index 5, UpdateMinReach(2) makes both 2,
		/// then UpdateLowReach(1) lowers only lowReach to 1.
		/// </summary>
		internal virtual void UpdateMinReach(int value)
		{
			this.minReach = Math.Min(this.minReach, value);
			this.lowReach = Math.Min(this.minReach, this.lowReach);
		}

		internal virtual void UpdateLowReach(int value)
		{
			this.lowReach = Math.Min(this.lowReach, value);
		}

		internal virtual int GetLowReach()
		{
			return this.lowReach;
		}

		internal virtual void AddFrontPort(PlanarLink link)
		{
			this.frontPorts.AddLast(link);
		}

		internal virtual CircularLinkedList GetBackPorts()
		{
			return this.backPorts;
		}

		internal virtual PlanarLink PeekFrontPort()
		{
			return (PlanarLink)this.frontPorts.PeekLast();
		}

		internal virtual void AddBackPort(PlanarLink link)
		{
			this.backPorts.AddLast(link);
		}

		/// <summary>
		/// Rank of the source of the newest back port, or -1 when there are none.
		/// </summary>
		internal virtual int PeekBackIndex()
		{
			if (this.backPorts.Empty)
			{
				return -1;
			}
			return ((PlanarLink)this.backPorts.PeekLast()).From().Rank();
		}

		/// <summary>
		/// Reads the oldest back port, not the front ports, and gives int.MaxValue when there are
		/// none.
		/// </summary>
		internal virtual int PeekFrontIndex()
		{
			if (this.backPorts.Empty)
			{
				return 2147483647;
			}
			return ((PlanarLink)this.backPorts.PeekFirst()).From().Rank();
		}

		internal virtual PlanarLink PopBackPort()
		{
			if (this.backPorts.Empty)
			{
				return null;
			}
			PlanarLink result = (PlanarLink)this.backPorts.RemoveLast();
			return result;
		}

		internal virtual PlanarLink PeekBackPort()
		{
			if (this.backPorts.Empty)
			{
				return null;
			}
			return (PlanarLink)this.backPorts.PeekLast();
		}

		/// <summary>
		/// True when this vertex's minReach is below value or the target of the first edge in its
		/// edge list reaches below it. An empty edge list gives a null PeekFirst, so then only
		/// minReach counts.
		/// </summary>
		internal virtual bool HasReachTo(int value)
		{
			return this.minReach < value || (this.edges.PeekFirst() != null && this.edges.PeekFirst().ReachesBelow(value));
		}

		internal virtual bool IsNextEdge(PlanarEdge edge)
		{
			return this.edges.PeekFirst() == edge;
		}

		internal virtual bool HasTrailingEdge(int value)
		{
			return this.edges.PeekLast() != null && this.edges.PeekLast().ReachesExactly(value);
		}

		internal virtual bool HasExactIndex(int value)
		{
			return this.HasTrailingEdge(value) || this.PeekBackIndex() == value;
		}

		/// <summary>
		/// True when no exact match on value (last edge's target reach or newest back port) exists
		/// and nothing reaches below value.
		/// </summary>
		internal virtual bool IsUnreachable(int value)
		{
			return !this.HasExactIndex(value) && !this.HasReachTo(value);
		}

		internal virtual void AddMarker(GraphAlgorithms.Edge marker)
		{
			if (this.markers == null)
			{
				this.markers = new CircularLinkedList();
			}
			this.markers.Add(marker);
		}

		internal virtual CircularLinkedList GetMarkers()
		{
			return this.markers;
		}

		internal virtual void SetMarkers(CircularLinkedList value)
		{
			this.markers = value;
		}
	}
}
