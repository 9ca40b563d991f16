/*
 * Adds edges that connect the contents of each partition group, or checks whether every group is
 * already connected. Each static entry point builds an EdgeConnector, runs one pass and then calls
 * Finish. A pass collapses cross-group edges through a RepresentativeReplacer and files every edge
 * into a per-group RepresentativeEdges bucket. It then removes all buckets from the graph and puts
 * back one bucket at a time, so the graph algorithm works on that group alone. Finally it restores
 * the collapsed edges.
 */
using System;

namespace GraphLayout
{
	
	internal class EdgeConnector
	{
		/// <summary>
		/// Visited depth-first over the buckets. For each bucket whose IsLast is false, it adds
		/// that bucket's nodes and edges to the graph and runs the algorithm chosen by mode. The
		/// returned edges are recorded both in the bucket and in the shared result list, and then
		/// the bucket is removed again.
		/// </summary>
		private class EdgeCollector : IVisitable
		{
			internal RepresentativeEdges bucket;
			
			internal GraphAlgorithms.EdgeList2 collected;
			
			private readonly EdgeConnector owner;
			public virtual void Accept(IListCursor item)
			{
				bucket = (RepresentativeEdges) item;
				if (bucket.IsLast())
				{
					return ;
				}
				bucket.DetachFrom(owner.graph);
				if (owner.mode == 0)
				{
					collected = GraphAlgorithms.ComponentAlgorithms.ConnectComponents(owner.graph);
				}
				else
				{
					if (owner.mode != 1)
					{
						// Only 0 and 1 are ever assigned to mode, by the two private pass methods,
						// and any other value aborts the visit.
						throw new Exception("Bad connection mode!");
					}
					collected = GraphAlgorithms.ComponentAlgorithms.ConnectBlocks(owner.graph);
				}
				for (GraphAlgorithms.IEdgeCursor edgeCursor = collected.GetCursor2(); edgeCursor.IsValid; edgeCursor.Advance())
				{
					bucket.AddEdge(edgeCursor.Edge);
					owner.result.Add(edgeCursor.Edge);
				}
				// The new edges were added to the bucket just before this call, so they are
				// removed together with the rest of the bucket here, and AttachAll puts them back
				// later.
				bucket.AttachTo(owner.graph);
			}
			internal EdgeCollector(EdgeConnector connector)
			{
				owner = connector;
			}
		}
		private class ConnectivityChecker : IVisitable
		{
			internal RepresentativeEdges bucket;
			
			/// <summary>
			/// Starts true and is only ever cleared, so a single disconnected bucket makes the
			/// whole check false.
			/// </summary>
			internal bool allConnected = true;
			private readonly EdgeConnector owner;
			public virtual void Accept(IListCursor item)
			{
				bucket = (RepresentativeEdges) item;
				if (bucket.IsLast())
				{
					return ;
				}
				bucket.DetachFrom(owner.graph);
				if (!GraphAlgorithms.ComponentAlgorithms.IsConnected(owner.graph))
				{
					allConnected = false;
				}
				bucket.AttachTo(owner.graph);
			}
			internal ConnectivityChecker(EdgeConnector connector)
			{
				owner = connector;
			}
		}
		private const int ComponentMode = 0;
		
		private const int BlockMode = 1;
		
		private GraphAlgorithms.Graph2 graph;
		
		private PartitionTree grouping;
		
		private RepresentativeReplacer replacer;
		
		private GraphAlgorithms.EdgeList2 result;
		
		private int mode;
		public EdgeConnector(GraphAlgorithms.Graph2 graph, PartitionTree grouping)
		{
			this.graph = graph;
			this.grouping = grouping;
			replacer = new RepresentativeReplacer(this.graph, this.grouping);
			result = new GraphAlgorithms.EdgeList2();
		}
		/// <summary>
		/// Calls replacer.Restore, which destroys the lookup made in the constructor; nothing in
		/// this class recreates it.
		/// </summary>
		public virtual void Finish()
		{
			replacer.Restore();
		}
		[System.Runtime.CompilerServices.SpecialName]
		public virtual GraphAlgorithms.EdgeList2 get_Result()
		{
			return result;
		}
		/// <summary>
		/// Returns the edges added so that each group's contents form one component; these edges
		/// stay in the graph after the call.
		/// </summary>
		public static GraphAlgorithms.EdgeList2 CollectInEdges(GraphAlgorithms.Graph2 graph, PartitionTree grouping)
		{
			EdgeConnector connector = new EdgeConnector(graph, grouping);
			connector.ConnectComponentsPerGroup();
			connector.Finish();
			return connector.get_Result();
		}
		/// <summary>
		/// Same sequence as CollectInEdges, but each group is passed to ConnectBlocks instead.
		/// </summary>
		public static GraphAlgorithms.EdgeList2 CollectOutEdges(GraphAlgorithms.Graph2 graph, PartitionTree grouping)
		{
			EdgeConnector connector = new EdgeConnector(graph, grouping);
			connector.ConnectBlocksPerGroup();
			connector.Finish();
			return connector.get_Result();
		}
		public static bool AreAllConnected(GraphAlgorithms.Graph2 graph, PartitionTree grouping)
		{
			EdgeConnector connector = new EdgeConnector(graph, grouping);
			bool result = connector.CheckConnected();
			connector.Finish();
			return result;
		}
		private void ConnectBlocksPerGroup()
		{
			mode = 1;
			Connect();
		}
		private void ConnectComponentsPerGroup()
		{
			mode = 0;
			Connect();
		}
		/// <summary>
		/// RepresentEdges throws unless CollapseEdges has first lifted every cross-group edge.
		/// RestoreEdges then brings back the original edges while the newly added connecting edges
		/// remain.
		/// </summary>
		private void Connect()
		{
			result.Clear();
			replacer.CollapseEdges();
			replacer.RepresentEdges();
			CollectInGroups();
			replacer.RestoreEdges();
		}
		private void CollectInGroups()
		{
			// DetachAll removes every bucket's nodes and edges, so the algorithm in each visit
			// runs without the other buckets' contents.
			replacer.DetachAll();
			EdgeConnector.EdgeCollector collector = new EdgeConnector.EdgeCollector(this);
			NodeVisitor.VisitGraphDepthFirst(collector, replacer);
			replacer.AttachAll();
		}
		/// <summary>
		/// Same steps as Connect, but with ConnectivityChecker, so no edges are added and result is
		/// left untouched.
		/// </summary>
		private bool CheckConnected()
		{
			replacer.CollapseEdges();
			replacer.RepresentEdges();
			replacer.DetachAll();
			EdgeConnector.ConnectivityChecker checker = new EdgeConnector.ConnectivityChecker(this);
			NodeVisitor.VisitGraphDepthFirst(checker, replacer);
			replacer.AttachAll();
			replacer.RestoreEdges();
			return checker.allConnected;
		}
	}
}
