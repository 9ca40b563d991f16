/*
 * Keeps per-edge and per-node bookkeeping for a planar embedding of a layout graph, and derives
 * from it the order used to walk faces. Edge and node records live in two maps created from the
 * graph and are built lazily on first access; Restore registers those maps with the graph again.
 * Each node keeps an inner and an outer edge list, split by comparing partitions from the
 * partition tree. SortNodeEdges fills those lists, LinkNodeEdges reorders the node's edges to
 * match, and GetTransformedEdge walks them circularly to give the next edge of a face. Face
 * tracing, twin links and edge marks go through the current embedding, so SetCurrentEmbedding must
 * be called before any method that touches Embedding.
 */
using GraphAlgorithms;
using App.Maps;
using System;
using System.Collections;

namespace GraphLayout
{
	/// <summary>
	/// Most edge getters first swap a marked edge for its twin, so a marked edge reads its twin's
	/// record; the setters write to the edge exactly as given.
	/// </summary>
	internal class PlanarOrdering
	{
		public PlanarOrdering(LayoutGraph graph, PartitionTree partitionTree)
		{
			// The transform is built with this instance so that face tracing can call back into
			// GetTransformedEdge.
			edgeTransform = new EdgeTransform(this);
			Network = graph;
			this.partitionTree = partitionTree;
			// Both maps are created here from the graph, and Restore registers them with the graph
			// again.
			nodeStore = graph.CreateNodeMap();
			edgeStore = graph.CreateEdgeMap();
		}

		public virtual EdgeRecoverer CurrentEmbedding()
		{
			return Embedding;
		}

		/// <summary>
		/// Embedding starts unset, and every call that reaches Embedding needs this to have been
		/// done first.
		/// </summary>
		public virtual void SetCurrentEmbedding(EdgeRecoverer embedding)
		{
			Embedding = embedding;
		}

		/// <summary>
		/// Registers the two maps made in the constructor with the graph, so the graph holds them
		/// again.
		/// </summary>
		public virtual void Restore()
		{
			Network.RegisterNodeMap(nodeStore);
			Network.RegisterEdgeMap(edgeStore);
		}

		public virtual PartitionTree SideTable()
		{
			return partitionTree;
		}

		public virtual Graph2 OwningGraph()
		{
			return Network;
		}

		/// <summary>
		/// Mirrored is the embedding's edge mark, and the same mark makes the getters below
		/// redirect an edge to its twin.
		/// </summary>
		public virtual bool IsMirrored(Edge edge)
		{
			return Embedding.IsEdgeMarked(edge);
		}

		public virtual void SetMirrored(Edge edge, bool mirrored)
		{
			Embedding.SetEdgeMark(edge, mirrored);
		}

		public virtual Face FaceOf(Edge edge)
		{
			return Embedding.GetFace(edge);
		}

		public virtual Edge TwinOf(Edge edge)
		{
			return Embedding.GetTwin(edge);
		}

		public virtual void PairEdges(Edge edge, Edge twin)
		{
			Embedding.LinkTwins(edge, twin);
		}

		public virtual IDescriptor Faces()
		{
			return Embedding.EnumerateFaces();
		}

		/// <summary>
		/// Retraces all faces of the embedding through edgeTransform, so the result follows each
		/// node's current inner and outer lists.
		/// </summary>
		public virtual void ReindexEmbedding()
		{
			Embedding.TraceFaces(edgeTransform);
		}

		/// <summary>
		/// Payload is shared with SetTwinNode and SetPrimaryList. The flag records whether the slot
		/// holds an owner list, and a later call to either of those methods overwrites it.
		/// </summary>
		public virtual void SetOwnerList(Edge edge, EdgeList2 list)
		{
			if (list == null)
			{
				SetOwnerListFlag(edge, false);
			}
			else
			{
				SetOwnerListFlag(edge, true);
			}
			GetEdgeData(edge).Payload = list;
		}

		/// <summary>
		/// A marked edge is read through its twin. Returns null when the flag is unset, even if
		/// Payload holds another kind of value.
		/// </summary>
		public virtual EdgeList2 GetOwnerList(Edge edge)
		{
			if (Embedding.IsEdgeMarked(edge))
			{
				edge = Embedding.GetTwin(edge);
			}
			if (!HasOwnerList(edge))
			{
				return null;
			}
			return (EdgeList2)GetEdgeData(edge).Payload;
		}

		public virtual void SetTwinEdge(Edge edge, Edge twin)
		{
			GetEdgeData(edge).Twin = twin;
		}

		public virtual Edge GetTwinEdge(Edge edge)
		{
			if (Embedding.IsEdgeMarked(edge))
			{
				edge = Embedding.GetTwin(edge);
			}
			return GetEdgeData(edge).Twin;
		}

		/// <summary>
		/// Resolves a marked edge to its twin, then reads that edge's stored twin and returns its
		/// owner list, or null when no twin is stored.
		/// </summary>
		public virtual EdgeList2 GetOwnerListOfTwin(Edge edge)
		{
			if (Embedding.IsEdgeMarked(edge))
			{
				edge = Embedding.GetTwin(edge);
			}
			Edge twin = GetTwinEdge(edge);
			if (twin != null)
			{
				return GetOwnerList(twin);
			}
			return null;
		}

		/// <summary>
		/// The edge's link is a cell in some chain, and the successor is the edge held by the next
		/// cell. Returns null when no link was set or at the end of the chain, since there is no
		/// wrap-around here.
		/// </summary>
		public virtual Edge GetSuccessorEdge(Edge edge)
		{
			if (Embedding.IsEdgeMarked(edge))
			{
				edge = Embedding.GetTwin(edge);
			}
			ChainLink link = GetEdgeData(edge).Link;
			if (link == null)
			{
				return null;
			}
			link = link.GetNext();
			if (link == null)
			{
				return null;
			}
			return (Edge)link.Info;
		}

		/// <summary>
		/// Same as GetSuccessorEdge, but uses the previous cell.
		/// </summary>
		public virtual Edge GetPredecessorEdge(Edge edge)
		{
			if (Embedding.IsEdgeMarked(edge))
			{
				edge = Embedding.GetTwin(edge);
			}
			ChainLink link = GetEdgeData(edge).Link;
			if (link == null)
			{
				return null;
			}
			link = link.GetPrevious();
			if (link == null)
			{
				return null;
			}
			return (Edge)link.Info;
		}

		public virtual void SetSecondaryEdge(Edge edge, Edge secondary)
		{
			GetEdgeData(edge).Secondary = secondary;
		}

		public virtual Edge GetSecondaryEdge(Edge edge)
		{
			if (Embedding.IsEdgeMarked(edge))
			{
				edge = Embedding.GetTwin(edge);
			}
			return GetEdgeData(edge).Secondary;
		}

		public virtual void SetLink(Edge edge, ChainLink link)
		{
			GetEdgeData(edge).Link = link;
		}

		public virtual ChainLink GetLink(Edge edge)
		{
			return GetEdgeData(edge).Link;
		}

		/// <summary>
		/// Creates a reverse edge in the graph, pairs it with the given edge as twins and marks it,
		/// so later lookups on the new edge go through the given edge's record.
		/// </summary>
		public virtual Edge CreateEdge(Edge edge)
		{
			Edge twin = Embedding.GetTwin(edge);
			twin = Network.CreateEdge(edge.Target, edge.Source);
			Embedding.LinkTwins(edge, twin);
			Embedding.MarkEdge(twin);
			return twin;
		}

		/// <summary>
		/// Picks the target's inner or outer list by comparing the partitions of both ends, finds
		/// the twin there and returns the next edge circularly. For a list [a, b, c] with twin c,
		/// the result is a. The twin must be in the chosen list, because the lookup result is
		/// dereferenced.
		/// </summary>
		public virtual Edge GetTransformedEdge(Edge edge)
		{
			Side targetSide = partitionTree.GetPartition(edge.Target);
			Side sourceSide = partitionTree.GetPartition(edge.Source);
			Edge twin = Embedding.GetTwin(edge);
			EdgeList2 list;
			if (targetSide == sourceSide.Clone())
			{
				list = GetInnerEdges(edge.Target);
			}
			else
			{
				list = GetOuterEdges(edge.Target);
			}
			Edge next = (Edge)list.GetNextCircular(list.FindCell(twin)).Info;
			return next;
		}

		public virtual void MarkMarked(Edge edge)
		{
			GetEdgeData(edge).Marked = true;
		}

		public virtual bool IsMarked(Edge edge)
		{
			return GetEdgeData(edge).Marked;
		}

		public virtual void MarkVisited(Edge edge)
		{
			GetEdgeData(edge).Visited = true;
		}

		public virtual bool IsVisited(Edge edge)
		{
			return GetEdgeData(edge).Visited;
		}

		public virtual void MarkProcessed(Edge edge)
		{
			GetEdgeData(edge).Processed = true;
		}

		public virtual bool IsProcessed(Edge edge)
		{
			return GetEdgeData(edge).Processed;
		}

		public virtual void MarkTagged(Edge edge)
		{
			GetEdgeData(edge).Tagged = true;
		}

		public virtual bool IsTagged(Edge edge)
		{
			return GetEdgeData(edge).Tagged;
		}

		public virtual void MarkSelected(Edge edge)
		{
			GetEdgeData(edge).Selected = true;
		}

		public virtual bool IsSelected(Edge edge)
		{
			return GetEdgeData(edge).Selected;
		}

		public virtual void SetOwnerListFlag(Edge edge, bool value)
		{
			GetEdgeData(edge).HasOwnerListFlag = value;
		}

		public virtual bool HasOwnerList(Edge edge)
		{
			return GetEdgeData(edge).HasOwnerListFlag;
		}

		public virtual void SetHasTwinNode(Edge edge, bool value)
		{
			GetEdgeData(edge).HasTwinNodeFlag = value;
		}

		public virtual bool HasTwinNode(Edge edge)
		{
			return GetEdgeData(edge).HasTwinNodeFlag;
		}

		/// <summary>
		/// Uses the same Payload slot as the owner list and the primary list; only the flag set
		/// here tells GetTwinNode whether Payload holds an edge.
		/// </summary>
		public virtual void SetTwinNode(Edge edge, Edge twinNode)
		{
			if (twinNode == null)
			{
				GetEdgeData(edge).HasTwinNodeFlag = false;
			}
			else
			{
				GetEdgeData(edge).HasTwinNodeFlag = true;
			}
			GetEdgeData(edge).Payload = twinNode;
		}

		public virtual Edge GetTwinNode(Edge edge)
		{
			if (!GetEdgeData(edge).HasTwinNodeFlag)
			{
				return null;
			}
			return (Edge)GetEdgeData(edge).Payload;
		}

		public virtual void SetHasPrimaryList(Edge edge, bool value)
		{
			GetEdgeData(edge).HasPrimaryListFlag = value;
		}

		public virtual bool HasPrimaryList(Edge edge)
		{
			return GetEdgeData(edge).HasPrimaryListFlag;
		}

		public virtual void SetPrimaryList(Edge edge, EdgeList2 list)
		{
			if (list == null)
			{
				GetEdgeData(edge).HasPrimaryListFlag = false;
			}
			else
			{
				GetEdgeData(edge).HasPrimaryListFlag = true;
			}
			GetEdgeData(edge).Payload = list;
		}

		/// <summary>
		/// Returns null unless the primary-list flag is set; unlike the owner-list getters, there
		/// is no twin redirection here.
		/// </summary>
		public virtual EdgeList2 GetPrimaryList(Edge edge)
		{
			if (!GetEdgeData(edge).HasPrimaryListFlag)
			{
				return null;
			}
			return (EdgeList2)GetEdgeData(edge).Payload;
		}

		/// <summary>
		/// Counter starts at zero in a fresh record and can go negative through DecrementCounter.
		/// </summary>
		public virtual void IncrementCounter(Edge edge)
		{
			PlanarOrdering.EdgeData data = GetEdgeData(edge);
			data.Counter++;
		}

		public virtual void DecrementCounter(Edge edge)
		{
			PlanarOrdering.EdgeData data = GetEdgeData(edge);
			data.Counter--;
		}

		public virtual void SetCounter(Edge edge, int value)
		{
			GetEdgeData(edge).Counter = value;
		}

		public virtual int GetCounter(Edge edge)
		{
			return GetEdgeData(edge).Counter;
		}

		/// <summary>
		/// Creates and stores an empty record on first access, so the record itself is never null,
		/// flags read as false and counters read as zero.
		/// </summary>
		private PlanarOrdering.EdgeData GetEdgeData(Edge edge)
		{
			PlanarOrdering.EdgeData data = (PlanarOrdering.EdgeData)edgeStore.GetValue(edge);
			if (data == null)
			{
				data = CreateEdgeData();
				edgeStore.SetObject(edge, data);
			}
			return data;
		}

		private PlanarOrdering.EdgeData CreateEdgeData()
		{
			return new PlanarOrdering.EdgeData();
		}

		public virtual EdgeList2 GetOuterEdges(Vertex node)
		{
			return GetNodeData(node).OuterEdges;
		}

		public virtual void SetOuterEdges(Vertex node, EdgeList2 list)
		{
			GetNodeData(node).OuterEdges = list;
		}

		public virtual void RemoveOuterEdge(Vertex node, Edge edge)
		{
			EdgeList2 list = GetOuterEdges(node);
			list.Remove(edge);
		}

		/// <summary>
		/// Inserts newEdge just before oldEdge and leaves oldEdge in place; MoveOuterEdge also
		/// removes it.
		/// </summary>
		public virtual void ReplaceOuterEdge(Vertex node, Edge oldEdge, Edge newEdge)
		{
			EdgeList2 list = GetOuterEdges(node);
			list.InsertBefore(newEdge, list.FindCell(oldEdge));
		}

		/// <summary>
		/// Places newEdge directly after reference, and reference must already be in the list.
		/// </summary>
		public virtual void InsertOuterEdge(Vertex node, Edge reference, Edge newEdge)
		{
			EdgeList2 list = GetOuterEdges(node);
			list.InsertAfter(newEdge, list.FindCell(reference));
		}

		/// <summary>
		/// Inserting before removing keeps newEdge at oldEdge's former position in the order.
		/// </summary>
		public virtual void MoveOuterEdge(Vertex node, Edge oldEdge, Edge newEdge)
		{
			EdgeList2 list = GetOuterEdges(node);
			list.InsertBefore(newEdge, list.FindCell(oldEdge));
			list.Remove(oldEdge);
		}

		public virtual EdgeList2 GetInnerEdges(Vertex node)
		{
			return GetNodeData(node).InnerEdges;
		}

		public virtual void SetInnerEdges(Vertex node, EdgeList2 list)
		{
			GetNodeData(node).InnerEdges = list;
		}

		public virtual void RemoveInnerEdge(Vertex node, Edge edge)
		{
			EdgeList2 list = GetInnerEdges(node);
			list.Remove(edge);
		}

		public virtual void ReplaceInnerEdge(Vertex node, Edge oldEdge, Edge newEdge)
		{
			EdgeList2 list = GetInnerEdges(node);
			list.InsertBefore(newEdge, list.FindCell(oldEdge));
		}

		public virtual void InsertInnerEdge(Vertex node, Edge reference, Edge newEdge)
		{
			EdgeList2 list = GetInnerEdges(node);
			list.InsertAfter(newEdge, list.FindCell(reference));
		}

		public virtual void MoveInnerEdge(Vertex node, Edge oldEdge, Edge newEdge)
		{
			EdgeList2 list = GetInnerEdges(node);
			list.InsertBefore(newEdge, list.FindCell(oldEdge));
			list.Remove(oldEdge);
		}

		/// <summary>
		/// State is 0 for none, 1 for active and 2 for done, matching the NodeData constants.
		/// </summary>
		public virtual void MarkNodeActive(Vertex node)
		{
			GetNodeData(node).State = 1;
		}

		public virtual bool IsNodeActive(Vertex node)
		{
			return GetNodeData(node).State == 1;
		}

		public virtual bool IsNodeInactive(Vertex node)
		{
			return GetNodeData(node).State == 0;
		}

		public virtual void MarkNodeDone(Vertex node)
		{
			GetNodeData(node).State = 2;
		}

		public virtual bool IsNodeDone(Vertex node)
		{
			return GetNodeData(node).State == 2;
		}

		public virtual int GetNodeState(Vertex node)
		{
			return GetNodeData(node).State;
		}

		public virtual void SetExtraEdges(Vertex node, EdgeList2 list)
		{
			GetNodeData(node).ExtraEdges = list;
		}

		public virtual EdgeList2 GetExtraEdges(Vertex node)
		{
			return GetNodeData(node).ExtraEdges;
		}

		/// <summary>
		/// A new record starts with empty outer and inner lists, state none and no extra list, so
		/// the list getters return non-null lists until a setter replaces them.
		/// </summary>
		private PlanarOrdering.NodeData GetNodeData(Vertex node)
		{
			PlanarOrdering.NodeData data = (PlanarOrdering.NodeData)nodeStore.GetValue(node);
			if (data == null)
			{
				data = new PlanarOrdering.NodeData();
				data.OuterEdges = new EdgeList2();
				data.InnerEdges = new EdgeList2();
				data.State = 0;
				data.ExtraEdges = null;
				nodeStore.SetObject(node, data);
			}
			return data;
		}

		/// <summary>
		/// LinkAllNodes and face tracing both read the lists filled here, so this runs before them.
		/// </summary>
		public virtual void SortAllNodes()
		{
			for (INodeCursor cursor = Network.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				SortNodeEdges(cursor.Node);
			}
		}

		/// <summary>
		/// Clears both lists, then walks the node's in-edge list and appends each edge to outer or
		/// inner by comparing the node's partition with the partition of the edge's target. Each
		/// list keeps the order of the walk.
		/// </summary>
		public virtual void SortNodeEdges(Vertex node)
		{
			EdgeList2 outer = GetOuterEdges(node);
			outer.Clear();
			EdgeList2 inner = GetInnerEdges(node);
			inner.Clear();
			IEdgeCursor cursor = node.EnumerateInEdgeList();
			while (cursor.IsValid)
			{
				Vertex target = cursor.Edge.Target;
				Side targetSide = partitionTree.GetPartition(target);
				Side nodeSide = partitionTree.GetPartition(node);
				if (nodeSide != targetSide.Clone())
				{
					outer.AddLast(cursor.Edge);
				}
				else
				{
					inner.AddLast(cursor.Edge);
				}
				cursor.Advance();
			}
		}

		public virtual void LinkAllNodes()
		{
			for (INodeCursor cursor = Network.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				LinkNodeEdges(cursor.Node);
			}
		}

		/// <summary>
		/// Sorts the node's out-edges by their index in inner-then-outer order. With inner [e1, e2]
		/// and outer [e3], the edges get indices 0, 1 and 2 and come out in that order.
		/// </summary>
		public virtual void LinkNodeEdges(Vertex node)
		{
			EdgeList2 order = new EdgeList2();
			order.AddAll(GetInnerEdges(node));
			order.AddAll(GetOuterEdges(node));
			node.SortOutEdges(new PlanarOrdering.EdgeComparer(this, order));
		}

		/// <summary>
		/// Drops the old face and traces two new ones, one from edge and one from its twin. Both
		/// traces share one visited array sized by the graph's edge count.
		/// </summary>
		public virtual Face[] RebuildFaces(Face face, Edge edge)
		{
			Embedding.Faces.Remove(face);
			Face[] faces = new Face[2];
			bool[] visited = new bool[Network.EdgeTally];
			faces[0] = Embedding.TraceFace(edge, edgeTransform, visited);
			faces[1] = Embedding.TraceFace(TwinOf(edge), edgeTransform, visited);
			return faces;
		}

		/// <summary>
		/// Orients start away from node, then takes from node's outer list the twin of the edge
		/// after start and the edge three steps after start. It searches the face for an edge
		/// running from second's target to first's source, replaces that edge's twin with first and
		/// second in the adjacent face, and finally retraces the split face from edge.
		/// </summary>
		public virtual Face[] SplitFace(Face face, Edge edge, Vertex node)
		{
			Edge start = edge;
			if (edge.Target == node)
			{
				start = TwinOf(edge);
			}
			EdgeList2 outer = GetOuterEdges(node);
			ChainLink cell = outer.FindCell(start);
			cell = outer.GetNextCircular(cell);
			Edge first = TwinOf((Edge)cell.Info);
			// Two more circular steps from the cell after start, which is three steps after start.
			cell = outer.GetNextCircular(outer.GetNextCircular(cell));
			Edge second = (Edge)cell.Info;
			Edge found = null;
			IEdgeCursor cursor = face.GetCursor();
			while (cursor.IsValid)
			{
				found = cursor.Edge;
				if (found.Source == second.Target && found.Target == first.Source)
				{
					break;
				}
				cursor.Advance();
			}
			if (found == null)
			{
				Console.Out.WriteLine("Error in splitFace!");
			}
			found = TwinOf(found);
			Face adjacent = FaceOf(found);
			adjacent.ReplaceEdge(found, first, second);
			Embedding.SetFace(first, adjacent);
			Embedding.SetFace(second, adjacent);
			return RebuildFaces(face, edge);
		}

		/// <summary>
		/// Writes debug output to standard out; the printing methods below change no state.
		/// </summary>
		public virtual void PrintNodes()
		{
			for (INodeCursor cursor = Network.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				Console.Out.WriteLine("\nNode [" + node + "]: ");
				for (IEdgeCursor edgeCursor = node.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					Console.Out.WriteLine("\t" + edgeCursor.Edge);
				}
			}
		}

		public virtual void PrintEdgeOrders()
		{
			Console.Out.WriteLine("\nEdgeorders: \n-----------");
			for (INodeCursor cursor = Network.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				Console.Out.WriteLine("\nNode [" + node + "]: ");
				Console.Out.WriteLine("Inner edges: ");
				PrintEdgeList(GetInnerEdges(node));
				Console.Out.WriteLine("Outer edges: ");
				PrintEdgeList(GetOuterEdges(node));
			}
		}

		public virtual void PrintOutEdges()
		{
			for (INodeCursor cursor = Network.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				Vertex node = cursor.Node;
				Console.Out.WriteLine("\nNode [" + node + "]: ");
				Console.Out.WriteLine("Outedges: ");
				for (IEdgeCursor edgeCursor = node.EnumerateInEdgeList(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					Console.Out.WriteLine(string.Concat(new object[]
					{
						"\t",
						edgeCursor.Edge,
						"\t",
						this.GetTwinEdge(edgeCursor.Edge)
					}));
				}
			}
		}

		private void PrintEdgeList(EdgeList2 list)
		{
			for (IEdgeCursor cursor = list.GetCursor2(); cursor.IsValid; cursor.Advance())
			{
				Console.Out.WriteLine(cursor.Edge + "\t" + this.GetTwinEdge(cursor.Edge));
			}
		}

		public virtual void PrintFaces()
		{
			Console.Out.WriteLine("\nFaces: \n------");
			for (IDescriptor cursor = Embedding.EnumerateFaces(); cursor.IsValid; cursor.Advance())
			{
				Console.Out.WriteLine(cursor.GetEntry());
			}
		}

		/// <summary>
		/// Passed to face tracing as the next-edge rule; see GetTransformedEdge.
		/// </summary>
		private readonly ICopyable edgeTransform;

		internal Graph2 Network;

		internal EdgeRecoverer Embedding;

		private PartitionTree partitionTree;

		private IMutableStore nodeStore;

		private IMutablePropertyStore edgeStore;

		/// <summary>
		/// Adapts GetTransformedEdge to the ICopyable interface that the embedding's tracing takes.
		/// </summary>
		private sealed class EdgeTransform : ICopyable
		{
			public EdgeTransform(PlanarOrdering ordering)
			{
				this.ordering = ordering;
			}

			public Edge Copy(Edge edge)
			{
				return ordering.GetTransformedEdge(edge);
			}

			private readonly PlanarOrdering ordering;
		}

		/// <summary>
		/// Per-edge record. Payload is one slot shared by three setters, and the three Has flags
		/// say which kind of value it last held.
		/// </summary>
		private class EdgeData : PlanarEmbedding.EdgeRecord
		{
			public EdgeData()
			{
			}

			internal object Payload;

			internal Edge Twin;

			internal Edge Secondary;

			internal ChainLink Link;

			internal bool Marked;

			internal bool Visited;

			internal bool Processed;

			internal bool Tagged;

			internal bool Selected;

			internal bool HasOwnerListFlag;

			internal bool HasTwinNodeFlag;

			internal bool HasPrimaryListFlag;

			internal int Counter;
		}

		private class NodeData
		{
			public NodeData()
			{
			}

			/// <summary>
			/// The node-state methods use the literals 0, 1 and 2, which match these constants.
			/// </summary>
			internal const int StateNone = 0;

			internal const int StateActive = 1;

			internal const int StateDone = 2;

			internal int State;

			internal EdgeList2 OuterEdges;

			internal EdgeList2 InnerEdges;

			internal EdgeList2 ExtraEdges;
		}

		/// <summary>
		/// Orders edges by their position in a fixed list; the result is the difference of the two
		/// indices, so edges earlier in the list sort first.
		/// </summary>
		internal class EdgeComparer : IComparer
		{
			public EdgeComparer(PlanarOrdering ordering, EdgeList2 order)
			{
				this.ordering = ordering;
				this.order = order;
			}

			int IComparer.Compare(object x, object y)
			{
				Edge first = (Edge)x;
				Edge second = (Edge)y;
				return order.IndexOf(first) - order.IndexOf(second);
			}

			private EdgeList2 order;

			private readonly PlanarOrdering ordering;
		}
	}
}
