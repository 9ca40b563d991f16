/*
 * Lifts every edge that crosses partition groups to an edge between the two representative nodes
 * just below the common ancestor of its endpoints. It keeps one RepresentativeEdges bucket per
 * partition in a data-mapped copy of the tree, and can remove every bucket's contents from the
 * graph or return them. Callers run CollapseEdges, then RepresentEdges, then DetachAll and
 * AttachAll around a per-bucket visit, then RestoreEdges. Restore comes last and drops the lookup
 * and the replacement map.
 */
namespace GraphLayout
{
	
	internal class RepresentativeReplacer : IValueHolder, ICursorOwner
	{
		/// <summary>
		/// DetachAll uses this visitor, which calls the bucket's AttachTo; that call removes the
		/// bucket's nodes and edges from the graph.
		/// </summary>
		public class DetachVisitor : IVisitable
		{
			private readonly RepresentativeReplacer owner;
			public virtual void Accept(IListCursor item)
			{
				if (item.IsLast())
				{
					return ;
				}
				RepresentativeEdges bucket = (RepresentativeEdges) item;
				bucket.AttachTo(owner.graph);
			}
			internal DetachVisitor(RepresentativeReplacer replacer)
			{
				owner = replacer;
			}
		}
		public class AttachVisitor : IVisitable
		{
			private readonly RepresentativeReplacer owner;
			public virtual void Accept(IListCursor item)
			{
				if (item.IsLast())
				{
					return ;
				}
				RepresentativeEdges bucket = (RepresentativeEdges) item;
				bucket.DetachFrom(owner.graph);
			}
			internal AttachVisitor(RepresentativeReplacer replacer)
			{
				owner = replacer;
			}
		}
		protected GraphAlgorithms.Graph2 graph;
		
		protected PartitionTree grouping;
		
		protected DataMappedGraph lookup;
		
		/// <summary>
		/// Replacement edges created by CollapseEdges, in creation order; RestoreEdges walks this
		/// list.
		/// </summary>
		private GraphAlgorithms.EdgeList2 replacedEdges;
		
		/// <summary>
		/// Edge map from each replacement edge to the original edge it stands for.
		/// </summary>
		private GraphAlgorithms.IMutablePropertyStore originalEdges;
		public RepresentativeReplacer(GraphAlgorithms.Graph2 graph, PartitionTree grouping)
		{
			this.graph = graph;
			this.grouping = grouping;
			lookup = this.grouping.CreateElement();
			replacedEdges = new GraphAlgorithms.EdgeList2();
			originalEdges = this.graph.CreateEdgeMap();
			Register();
		}
		public virtual void Register()
		{
			lookup.VisitAll(this);
		}
		public virtual void Restore()
		{
			grouping.DestroyElement(lookup);
			graph.RegisterEdgeMap(originalEdges);
		}
		/// <summary>
		/// Returns a new, empty bucket on every call.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual object GetValue()
		{
			return new RepresentativeEdges();
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual IListCursor GetCursor()
		{
			return lookup.GetCursor();
		}
		/// <summary>
		/// Re-runs Register and then files each edge in the bucket of its endpoints' Clone
		/// partition. Every edge must already join partitions with the same Clone, otherwise an
		/// exception is thrown, so CollapseEdges has to run first.
		/// </summary>
		public virtual void RepresentEdges()
		{
			Register();
			for (GraphAlgorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				DepthTreeNode source = grouping.GetPartition(edgeCursor.Edge.Source);
				DepthTreeNode target = grouping.GetPartition(edgeCursor.Edge.Target);
				if (source.Clone() != target.Clone())
				{
					throw new System.Exception("Replace edges by their representatives!");
				}
				RepresentativeEdges bucket = (RepresentativeEdges) lookup.GetData((Side) source.Clone());
				bucket.AddEdge(edge);
			}
		}
		public virtual void AttachBucket(DepthTreeNode node)
		{
			RepresentativeEdges bucket = (RepresentativeEdges) lookup.GetData(node);
			bucket.AttachTo(graph);
		}
		public virtual void DetachBucket(DepthTreeNode node)
		{
			RepresentativeEdges bucket = (RepresentativeEdges) lookup.GetData(node);
			bucket.DetachFrom(graph);
		}
		public virtual void DetachAll()
		{
			NodeVisitor.VisitGraphDepthFirst(new RepresentativeReplacer.DetachVisitor(this), lookup);
		}
		public virtual void AttachAll()
		{
			NodeVisitor.VisitGraphDepthFirst(new RepresentativeReplacer.AttachVisitor(this), lookup);
		}
		/// <summary>
		/// Edges whose endpoint partitions share a parent are kept as they are. Any other edge is
		/// replaced by an edge between the two nodes that GetChildrenOfCommonAncestor returns. The
		/// pair is recorded in originalEdges and the original edge is removed silently. For
		/// example, a in group G1 and b in group G2, both under the root, gives a replacement edge
		/// from G1's node to G2's node.
		/// </summary>
		public virtual void CollapseEdges()
		{
			DepthTreeNode sourcePartition;
			DepthTreeNode sourceRepresentative = null;
			DepthTreeNode targetRepresentative = null;
			for (GraphAlgorithms.IEdgeCursor edgeCursor = graph.GetEdgeCursor(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				sourcePartition = grouping.GetPartition(edge.Source);
				DepthTreeNode targetPartition = grouping.GetPartition(edge.Target);
				if (TreeNodeUtils.HaveSameParent(sourcePartition, targetPartition))
				{
					continue;
				}
				IListCursor[] children = TreeNodeUtils.GetChildrenOfCommonAncestor(sourcePartition, targetPartition);
				sourceRepresentative = (DepthTreeNode) children[0];
				targetRepresentative = (DepthTreeNode) children[1];
				GraphAlgorithms.Edge replacement = graph.CreateEdge(sourceRepresentative.Node, targetRepresentative.Node);
				replacedEdges.Add(replacement);
				originalEdges.SetObject(replacement, edge);
				graph.RemoveEdgeSilently(edge);
			}
		}
		/// <summary>
		/// Adds each original edge back silently before deleting the replacement that stood for it.
		/// </summary>
		public virtual void RestoreEdges()
		{
			for (GraphAlgorithms.IEdgeCursor edgeCursor = replacedEdges.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
			{
				GraphAlgorithms.Edge edge = edgeCursor.Edge;
				graph.AddEdgeSilently((GraphAlgorithms.Edge) originalEdges.GetValue(edge));
				graph.RemoveEdge(edge);
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual GraphAlgorithms.EdgeList2 get_ReplacedEdges()
		{
			return replacedEdges;
		}
		/// <summary>
		/// Looks the edge up in originalEdges, so passing a replacement edge returns the original
		/// it replaced.
		/// </summary>
		public virtual GraphAlgorithms.Edge RepresentativeOf(GraphAlgorithms.Edge edge)
		{
			return (GraphAlgorithms.Edge) originalEdges.GetValue(edge);
		}
	}
}
