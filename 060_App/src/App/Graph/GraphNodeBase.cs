using System;
using System.Collections;
using System.Drawing;

namespace App.Graph
{
	internal class GraphNode : GraphNodeBase
	{
	}

	/// <summary>
	/// Holds a node's edges in two lists. Edges must point at this node as target (incoming) or
	/// source (outgoing). Connectedness values are cached after the first computation.
	/// </summary>
	internal abstract class GraphNodeBase : GraphItem, IGraphItem, INode
	{
		public GraphNodeBase()
		{
			this.incomingEdges = new EdgeCollection();
			this.outgoingEdges = new EdgeCollection();
		}

		/// <summary>
		/// Snapshots are taken under the collection's SyncRoot so callers can iterate while edges
		/// change.
		/// </summary>
		public IList IncomingEdgesThreadSafeCopy
		{
			get
			{
				IList result;
				lock (this.incomingEdges.SyncRoot)
				{
					result = new ArrayList(this.incomingEdges);
				}
				return result;
			}
		}

		public IList OutgoingEdgesThreadSafeCopy
		{
			get
			{
				IList result;
				lock (this.outgoingEdges.SyncRoot)
				{
					result = new ArrayList(this.outgoingEdges);
				}
				return result;
			}
		}

		public override bool IsVisible
		{
			get
			{
				return base.IsVisible;
			}
			set
			{
				// An edge's visibility follows the node only when the other end is visible or is
				// this node, so hiding one end hides the edge but showing it needs both ends
				// shown. The edges are changed before the node's own flag.
				if (base.IsVisible != value)
				{
					foreach (IEdge edge in this.IncomingEdgesThreadSafeCopy)
					{
						INode sourceNode = edge.SourceNode;
						if (sourceNode == this || sourceNode.IsVisible)
						{
							edge.IsVisible = value;
						}
					}
					foreach (IEdge edge2 in this.OutgoingEdgesThreadSafeCopy)
					{
						INode targetNode = edge2.TargetNode;
						if (targetNode == this || targetNode.IsVisible)
						{
							edge2.IsVisible = value;
						}
					}
					base.IsVisible = value;
				}
			}
		}

		public Point Location
		{
			get
			{
				return this.Bounds.Location;
			}
			set
			{
				this.SetBounds(new Rectangle(value, this.Size));
			}
		}

		public Size Size
		{
			get
			{
				return this.Bounds.Size;
			}
			set
			{
				this.SetBounds(new Rectangle(this.Location, value));
			}
		}

		public virtual void Resize(Size newSize)
		{
			Rectangle bounds = this.Bounds;
			Point centreLocation = this.CentreLocation;
			// Half the size change, used to keep the centre fixed. Integer division drops odd
			// pixels, for example a width change of 5 moves by 2.
			int halfDeltaX = (newSize.Width - bounds.Width) / 2;
			int halfDeltaY = (newSize.Height - bounds.Height) / 2;
			Rectangle rectangle = new Rectangle(new Point(bounds.X - halfDeltaX, bounds.Y - halfDeltaY), newSize);
			this.SetBounds(rectangle);
			foreach (IEdge edge in this.OutgoingEdgesThreadSafeCopy)
			{
				// Only self-loop edges (target is this node) are rerouted, and other edges keep
				// their paths.
				if (edge.TargetNode == this)
				{
					Point[] path = edge.Path;
					Point[] array = new Point[path.Length];
					int i = 0;
					int pointCount = path.Length;
					while (i < pointCount)
					{
						Point point = path[i];
						Point wayPoint = new Point(point.X, point.Y);
						// Points outside the old or the new bounds on an axis are pushed outward
						// by the half-delta on that side of the centre. Points on the centre line
						// stay put.
						if (point.X < bounds.X || point.X >= bounds.X + bounds.Width || point.X < rectangle.X || point.X >= rectangle.X + rectangle.Width)
						{
							if (point.X < centreLocation.X)
							{
								wayPoint.X -= halfDeltaX;
							}
							else
							{
								if (point.X > centreLocation.X)
								{
									wayPoint.X += halfDeltaX;
								}
							}
						}
						if (point.Y < bounds.Y || point.Y >= bounds.Y + bounds.Height || point.Y < rectangle.Y || point.Y >= rectangle.Y + rectangle.Height)
						{
							if (point.Y < centreLocation.Y)
							{
								wayPoint.Y -= halfDeltaY;
							}
							else
							{
								if (point.Y > centreLocation.Y)
								{
									wayPoint.Y += halfDeltaY;
								}
							}
						}
						array[i] = wayPoint;
						i++;
					}
					(edge as EdgeBase).SetPath(array);
				}
			}
		}

		public IEdgeCollection ConnectingEdges
		{
			get
			{
				EdgeCollection edges;
				lock (this.incomingEdges.SyncRoot)
				{
					edges = new EdgeCollection(this.incomingEdges);
				}
				lock (this.outgoingEdges.SyncRoot)
				{
					edges.AddEdges(this.outgoingEdges);
				}
				return edges;
			}
		}

		public INodeCollection ConnectingNodes
		{
			get
			{
				// Relies on IncomingNodes returning a fresh NodeCollection, which is then extended
				// in place.
				NodeCollection nodes = this.IncomingNodes as NodeCollection;
				nodes.AddNodes(this.OutgoingNodes);
				return nodes;
			}
		}

		public IEdgeCollection IncomingEdges
		{
			get
			{
				return this.incomingEdges;
			}
		}

		public int IncomingEdgeCount
		{
			get
			{
				return this.incomingEdges.Count;
			}
		}

		public IEdgeCollection OutgoingEdges
		{
			get
			{
				return this.outgoingEdges;
			}
		}

		public int OutgoingEdgeCount
		{
			get
			{
				return this.outgoingEdges.Count;
			}
		}

		public INodeCollection IncomingNodes
		{
			get
			{
				NodeCollection nodes = new NodeCollection();
				foreach (IEdge edge in this.IncomingEdgesThreadSafeCopy)
				{
					nodes.AddNode(edge.SourceNode);
				}
				return nodes;
			}
		}

		/// <summary>
		/// Equals the edge count, so parallel edges from the same node count more than once.
		/// </summary>
		public int IncomingNodeCount
		{
			get
			{
				return this.IncomingEdgeCount;
			}
		}

		public INodeCollection OutgoingNodes
		{
			get
			{
				NodeCollection nodes;
				nodes = new NodeCollection();
				foreach (IEdge edge in this.OutgoingEdgesThreadSafeCopy)
				{
					nodes.AddNode(edge.TargetNode);
				}
				return nodes;
			}
		}

		public int OutgoingNodeCount
		{
			get
			{
				return this.OutgoingEdgeCount;
			}
		}

		public long IncomingConnectedness
		{
			get
			{
				bool partial = false;
				return this.CountIncomingConnections(new ArrayList(), ref partial);
			}
		}

		public long OutgoingConnectedness
		{
			get
			{
				bool partial = false;
				return this.CountOutgoingConnections(new ArrayList(), ref partial);
			}
		}

		public long TotalConnectedness
		{
			get
			{
				return this.IncomingConnectedness + this.OutgoingConnectedness;
			}
		}

		public double LogIncomingConnectedness
		{
			get
			{
				// A negative value means not yet computed. The +1 keeps the log defined for 0,
				// giving 0. Adding or removing any edge makes these and the counts stale, and they
				// are computed again on the next read.
				this.DropStaleConnectedness();
				if (this.logIncomingConnectedness < 0.0)
				{
					this.logIncomingConnectedness = Math.Log((double)(this.IncomingConnectedness + 1L));
				}
				return this.logIncomingConnectedness;
			}
		}

		public double LogOutgoingConnectedness
		{
			get
			{
				this.DropStaleConnectedness();
				if (this.logOutgoingConnectedness < 0.0)
				{
					this.logOutgoingConnectedness = Math.Log((double)(this.OutgoingConnectedness + 1L));
				}
				return this.logOutgoingConnectedness;
			}
		}

		public double LogTotalConnectedness
		{
			get
			{
				this.DropStaleConnectedness();
				if (this.logTotalConnectedness < 0.0)
				{
					this.logTotalConnectedness = Math.Log((double)(this.TotalConnectedness + 1L));
				}
				return this.logTotalConnectedness;
			}
		}

		internal void AddIncomingEdge(IEdge edge)
		{
			if (edge.TargetNode != this)
			{
				throw new ArgumentException();
			}
			this.incomingEdges.AddEdge(edge);
			this.ResetConnectedness();
		}

		internal void RemoveIncomingEdge(IEdge edge)
		{
			if (edge.TargetNode != this)
			{
				throw new ArgumentException();
			}
			this.ResetConnectedness();
			this.incomingEdges.RemoveEdge(edge);
		}

		internal void AddOutgoingEdge(IEdge edge)
		{
			if (edge.SourceNode != this)
			{
				throw new ArgumentException();
			}
			this.outgoingEdges.AddEdge(edge);
			this.ResetConnectedness();
		}

		internal void RemoveOutgoingEdge(IEdge edge)
		{
			if (edge.SourceNode != this)
			{
				throw new ArgumentException();
			}
			this.ResetConnectedness();
			this.outgoingEdges.RemoveEdge(edge);
		}

		/// <summary>
		/// An edge change can alter the counts of every node connected to it, so it bumps one
		/// counter shared by all nodes; each node drops its cached values on its next read.
		/// </summary>
		private void ResetConnectedness()
		{
			System.Threading.Interlocked.Increment(ref GraphNodeBase.connectednessVersion);
		}

		private void DropStaleConnectedness()
		{
			long version = System.Threading.Interlocked.Read(ref GraphNodeBase.connectednessVersion);
			if (this.connectednessStamp != version)
			{
				this.connectednessStamp = version;
				this.incomingConnectedness = -1L;
				this.outgoingConnectedness = -1L;
				this.logIncomingConnectedness = -1.0;
				this.logOutgoingConnectedness = -1.0;
				this.logTotalConnectedness = -1.0;
			}
		}

		/// <summary>
		/// Sums the direct neighbour count plus each neighbour's count, recursively. The visited
		/// list guards against cycles along the current path only, because nodes are removed again
		/// on the way back. Shared ancestors are counted once per path. A total that a cycle cut
		/// short depends on the path that led to the node, so it is not cached and partial is set
		/// for the caller.
		/// </summary>
		private long CountIncomingConnections(IList visited, ref bool partial)
		{
			this.DropStaleConnectedness();
			if (this.incomingConnectedness < 0L)
			{
				if (visited.Contains(this))
				{
					partial = true;
					return 0L;
				}
				visited.Add(this);
				bool cut = false;
				INodeCollection nodes = this.IncomingNodes;
				long num = (long)nodes.Count;
				foreach (GraphNodeBase node in nodes)
				{
					num += node.CountIncomingConnections(visited, ref cut);
				}
				visited.Remove(this);
				if (cut)
				{
					partial = true;
					return num;
				}
				this.incomingConnectedness = num;
			}
			return this.incomingConnectedness;
		}

		private long CountOutgoingConnections(IList visited, ref bool partial)
		{
			this.DropStaleConnectedness();
			if (this.outgoingConnectedness < 0L)
			{
				if (visited.Contains(this))
				{
					partial = true;
					return 0L;
				}
				visited.Add(this);
				bool cut = false;
				INodeCollection nodes = this.OutgoingNodes;
				long num = (long)nodes.Count;
				foreach (GraphNodeBase node in nodes)
				{
					num += node.CountOutgoingConnections(visited, ref cut);
				}
				visited.Remove(this);
				if (cut)
				{
					partial = true;
					return num;
				}
				this.outgoingConnectedness = num;
			}
			return this.outgoingConnectedness;
		}

		private readonly EdgeCollection incomingEdges;

		private readonly EdgeCollection outgoingEdges;

		private long incomingConnectedness = -1L;

		private double logIncomingConnectedness = -1.0;

		private double logOutgoingConnectedness = -1.0;

		private double logTotalConnectedness = -1.0;

		private long outgoingConnectedness = -1L;

		private long connectednessStamp;

		private static long connectednessVersion = 1L;
	}
}
