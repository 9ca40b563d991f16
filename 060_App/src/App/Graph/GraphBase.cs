/*
 * Abstract graph that keeps its events in a synchronized handler set keyed by static objects, and
 * leaves storage and mutation to subclasses. Subclasses implement the node, edge and entity
 * collections plus AddNode, RemoveNode, AddEdge, RemoveEdge and Clear. They call the protected On
 * methods to raise the matching events through Handlers. The counts, connectedness figures and
 * their logs are computed on each read from the abstract collections, and connectedness is taken
 * only over non-group nodes.
 */
using System;

namespace App.Graph
{
	internal abstract class GraphBase : IGraph
	{
		/// <summary>
		/// There is one handler set per graph instance; the key objects below are static and
		/// shared, so each event uses the same key in every graph while subscribers stay per
		/// instance.
		/// </summary>
		protected ZalriLio.Util.EventHandlerSet Handlers = ZalriLio.Util.EventHandlerSet.Synchronized(new ZalriLio.Util.EventHandlerSet());

		protected static readonly object ClearedKey = new object();

		protected static readonly object NodeAddingKey = new object();

		protected static readonly object NodeAddedKey = new object();

		protected static readonly object NodeRemovingKey = new object();

		protected static readonly object NodeRemovedKey = new object();

		protected static readonly object EdgeAddingKey = new object();

		protected static readonly object EdgeAddedKey = new object();

		protected static readonly object EdgeRemovingKey = new object();

		protected static readonly object EdgeRemovedKey = new object();

		/// <summary>
		/// Stays null until a value is assigned; the setter refuses null, so once set it can be
		/// replaced but not cleared.
		/// </summary>
		private ISelectionModel selectionModel;

		public abstract INodeCollection AllNodes
		{
			get;
		}

		public abstract INodeCollection NonGroupNodes
		{
			get;
		}

		public abstract INodeCollection GroupNodes
		{
			get;
		}

		public abstract IEdgeCollection AllEdges
		{
			get;
		}

		public abstract IEntityCollection AllEntities
		{
			get;
		}

		/// <summary>
		/// Each event's add and remove only forward to Handlers under its key, so thread safety of
		/// subscription rests on the synchronized set.
		/// </summary>
		public event EventHandler Cleared
		{
			add
			{
				this.Handlers.AddHandler(ClearedKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(ClearedKey, value);
			}
		}

		public event NodeEventHandler NodeAdding
		{
			add
			{
				this.Handlers.AddHandler(NodeAddingKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(NodeAddingKey, value);
			}
		}

		public event NodeEventHandler NodeAdded
		{
			add
			{
				this.Handlers.AddHandler(NodeAddedKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(NodeAddedKey, value);
			}
		}

		public event NodeEventHandler NodeRemoving
		{
			add
			{
				this.Handlers.AddHandler(NodeRemovingKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(NodeRemovingKey, value);
			}
		}

		public event NodeEventHandler NodeRemoved
		{
			add
			{
				this.Handlers.AddHandler(NodeRemovedKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(NodeRemovedKey, value);
			}
		}

		public event EdgeEventHandler EdgeAdding
		{
			add
			{
				this.Handlers.AddHandler(EdgeAddingKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(EdgeAddingKey, value);
			}
		}

		public event EdgeEventHandler EdgeAdded
		{
			add
			{
				this.Handlers.AddHandler(EdgeAddedKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(EdgeAddedKey, value);
			}
		}

		public event EdgeEventHandler EdgeRemoving
		{
			add
			{
				this.Handlers.AddHandler(EdgeRemovingKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(EdgeRemovingKey, value);
			}
		}

		public event EdgeEventHandler EdgeRemoved
		{
			add
			{
				this.Handlers.AddHandler(EdgeRemovedKey, value);
			}
			remove
			{
				this.Handlers.RemoveHandler(EdgeRemovedKey, value);
			}
		}

		public ISelectionModel SelectionModel
		{
			get
			{
				return this.selectionModel;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.selectionModel = value;
			}
		}

		/// <summary>
		/// Each count reads the abstract collection property afresh on every call.
		/// </summary>
		public int AllNodesCount
		{
			get
			{
				return this.AllNodes.Count;
			}
		}

		public int NonGroupNodesCount
		{
			get
			{
				return this.NonGroupNodes.Count;
			}
		}

		public int GroupNodesCount
		{
			get
			{
				return this.GroupNodes.Count;
			}
		}

		public int AllEdgesCount
		{
			get
			{
				return this.AllEdges.Count;
			}
		}

		public int AllEntitiesCount
		{
			get
			{
				return this.AllEntities.Count;
			}
		}

		/// <summary>
		/// Scans every non-group node on each read; with none, the result stays at long.MaxValue.
		/// For incoming counts 0, 3 and 7 it returns 0.
		/// </summary>
		public long MinimumIncomingConnectedness
		{
			get
			{
				long minimum = long.MaxValue;
				foreach (INode current in this.NonGroupNodes)
				{
					long incomingConnectedness = current.IncomingConnectedness;
					if (incomingConnectedness < minimum)
					{
						minimum = incomingConnectedness;
					}
				}
				return minimum;
			}
		}

		public long MaximumIncomingConnectedness
		{
			get
			{
				// Starts at -1 so any node, even one with zero connections, replaces it; with no
				// non-group nodes it returns -1. For counts 0, 3 and 7 it returns 7.
				long maximum = -1L;
				foreach (INode current in this.NonGroupNodes)
				{
					long incomingConnectedness = current.IncomingConnectedness;
					if (incomingConnectedness > maximum)
					{
						maximum = incomingConnectedness;
					}
				}
				return maximum;
			}
		}

		/// <summary>
		/// Same scan and empty-set result as the incoming minimum, using each node's outgoing
		/// count.
		/// </summary>
		public long MinimumOutgoingConnectedness
		{
			get
			{
				long minimum = long.MaxValue;
				foreach (INode current in this.NonGroupNodes)
				{
					long outgoingConnectedness = current.OutgoingConnectedness;
					if (outgoingConnectedness < minimum)
					{
						minimum = outgoingConnectedness;
					}
				}
				return minimum;
			}
		}

		public long MaximumOutgoingConnectedness
		{
			get
			{
				long maximum = -1L;
				foreach (INode current in this.NonGroupNodes)
				{
					long outgoingConnectedness = current.OutgoingConnectedness;
					if (outgoingConnectedness > maximum)
					{
						maximum = outgoingConnectedness;
					}
				}
				return maximum;
			}
		}

		/// <summary>
		/// Same scan and empty-set result as the incoming minimum, using each node's total count.
		/// </summary>
		public long MinimumTotalConnectedness
		{
			get
			{
				long minimum = long.MaxValue;
				foreach (INode current in this.NonGroupNodes)
				{
					long totalConnectedness = current.TotalConnectedness;
					if (totalConnectedness < minimum)
					{
						minimum = totalConnectedness;
					}
				}
				return minimum;
			}
		}

		public long MaximumTotalConnectedness
		{
			get
			{
				long maximum = -1L;
				foreach (INode current in this.NonGroupNodes)
				{
					long totalConnectedness = current.TotalConnectedness;
					if (totalConnectedness > maximum)
					{
						maximum = totalConnectedness;
					}
				}
				return maximum;
			}
		}

		public double LogMinimumIncomingConnectedness
		{
			get
			{
				// Adding 1 before the natural log keeps a node with no connections at Log(1) = 0
				// instead of negative infinity; a maximum of 7 gives Log(8) ≈ 2.08.
				return Math.Log((double)(this.MinimumIncomingConnectedness + 1L));
			}
		}

		public double LogMaximumIncomingConnectedness
		{
			get
			{
				// With no non-group nodes the maximum is -1, so this becomes Log(0), which is
				// negative infinity.
				return Math.Log((double)(this.MaximumIncomingConnectedness + 1L));
			}
		}

		public double LogMinimumOutgoingConnectedness
		{
			get
			{
				return Math.Log((double)(this.MinimumOutgoingConnectedness + 1L));
			}
		}

		public double LogMaximumOutgoingConnectedness
		{
			get
			{
				return Math.Log((double)(this.MaximumOutgoingConnectedness + 1L));
			}
		}

		public double LogMinimumTotalConnectedness
		{
			get
			{
				return Math.Log((double)(this.MinimumTotalConnectedness + 1L));
			}
		}

		public double LogMaximumTotalConnectedness
		{
			get
			{
				return Math.Log((double)(this.MaximumTotalConnectedness + 1L));
			}
		}

		/// <summary>
		/// Subclasses own node and edge storage; GraphBase never changes it and only offers the On
		/// helpers for raising events.
		/// </summary>
		public abstract void AddNode(INode node);

		public abstract void RemoveNode(INode node);

		public abstract void AddEdge(IEdge edge);

		public abstract void RemoveEdge(IEdge edge);

		public abstract void Clear();

		/// <summary>
		/// Node events carry a NodeEdgesEventArgs wrapping the node, and Fire passes this graph as
		/// the sender.
		/// </summary>
		protected void OnNodeAdding(INode node)
		{
			this.Handlers.Fire(GraphBase.NodeAddingKey, this, new NodeEdgesEventArgs(node));
		}

		protected void OnNodeAdded(INode node)
		{
			this.Handlers.Fire(GraphBase.NodeAddedKey, this, new NodeEdgesEventArgs(node));
		}

		protected void OnNodeRemoving(INode node)
		{
			this.Handlers.Fire(GraphBase.NodeRemovingKey, this, new NodeEdgesEventArgs(node));
		}

		protected void OnNodeRemoved(INode node)
		{
			this.Handlers.Fire(GraphBase.NodeRemovedKey, this, new NodeEdgesEventArgs(node));
		}

		/// <summary>
		/// Edge events wrap the edge in an EdgeEventArgs.
		/// </summary>
		protected void OnEdgeAdding(IEdge edge)
		{
			this.Handlers.Fire(GraphBase.EdgeAddingKey, this, new EdgeEventArgs(edge));
		}

		protected void OnEdgeAdded(IEdge edge)
		{
			this.Handlers.Fire(GraphBase.EdgeAddedKey, this, new EdgeEventArgs(edge));
		}

		protected void OnEdgeRemoving(IEdge edge)
		{
			this.Handlers.Fire(GraphBase.EdgeRemovingKey, this, new EdgeEventArgs(edge));
		}

		protected void OnEdgeRemoved(IEdge edge)
		{
			this.Handlers.Fire(GraphBase.EdgeRemovedKey, this, new EdgeEventArgs(edge));
		}

		/// <summary>
		/// Cleared carries EventArgs.Empty, since a clear has no single item to report.
		/// </summary>
		protected void OnCleared()
		{
			this.Handlers.Fire(GraphBase.ClearedKey, this, System.EventArgs.Empty);
		}
	}
}
