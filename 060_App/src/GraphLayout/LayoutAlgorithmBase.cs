using System;
using App.Geometry;
using App.Maps;
using GraphAlgorithms;

namespace GraphLayout
{
	/// <summary>
	/// The single-ring layouter: puts a sequence of nodes on one circle, evenly spaced, starting at
	/// InitialAngle. CircularLayout builds on it, and RadialLayouter uses it to put its placed
	/// nodes back on a true circle. It was in no file: written from those callers.
	/// With AutomaticRadius the radius is the smallest at which neighbouring nodes stand
	/// MinimalNodeDistance apart (and at least the radius asked for); otherwise it is FixedRadius.
	/// The node order comes from NodeSequencer; with FromSketch it is the nodes' angular order
	/// around their centroid (AnchoredSequencer).
	/// </summary>
	internal class LayoutAlgorithmBase
	{
		/// <summary>The graph under layout while Apply runs.</summary>
		protected LayoutGraph Graph;

		/// <summary>The length of ring the nodes need: their diameters plus MinimalNodeDistance each.</summary>
		protected double MinimalRingLength;

		private IViewFactory nodeSequencer = new DegreeBoundedReducer();

		private readonly AnchoredSequencer sketchSequencer = new AnchoredSequencer();

		public virtual bool AutomaticRadius { get; set; } = true;

		public virtual double FixedRadius { get; set; } = 200.0;

		public virtual double InitialAngle { get; set; }

		public virtual double MinimalNodeDistance { get; set; } = 30.0;

		/// <summary>The edge length the inner (force) layouts of subclasses aim at.</summary>
		public virtual int PreferredEdgeLength { get; set; } = 40;

		/// <summary>Keeps the nodes' current angular order instead of the sequencer's.</summary>
		public virtual bool FromSketch { get; set; }

		public virtual IViewFactory NodeSequencer
		{
			get { return this.FromSketch ? this.sketchSequencer : this.nodeSequencer; }
			set { this.nodeSequencer = value; }
		}

		public virtual void Apply(LayoutGraph graph)
		{
			this.Graph = graph;
			try
			{
				this.MinimalRingLength = 0.0;
				for (INodeCursor cursor = graph.GetNodeCursor(); cursor.IsValid; cursor.Advance())
				{
					this.MinimalRingLength += this.Diameter(cursor.Node) + this.MinimalNodeDistance;
				}
				if (this.FromSketch)
				{
					this.sketchSequencer.SetAnchor(this.Centroid(graph.GetNodeCursor()));
				}
				this.ApplyLayout(this.NodeSequencer.ReduceGraph(graph), 0.0);
			}
			finally
			{
				this.Graph = null;
			}
		}

		/// <summary>
		/// Puts the nodes on a circle around the origin and returns its radius.
		/// </summary>
		internal virtual double ApplyLayout(INodeCursor nodes, double radius)
		{
			NodeList list = new NodeList(nodes);
			LayoutGraph graph = this.Graph ?? (list.Count > 0 ? (LayoutGraph)list.GetFirstNode().Graph : null);
			if (list.Count == 0)
			{
				return radius;
			}
			if (this.AutomaticRadius)
			{
				// Neighbours on a ring of n nodes are 2r·sin(π/n) apart; the largest two
				// neighbouring diameters plus the spacing must fit into that chord.
				double needed = 0.0;
				if (list.Count > 1)
				{
					Vertex[] ringNodes = list.ToArray2();
					for (int i = 0; i < ringNodes.Length; i++)
					{
						double chord = (Diameter(graph, ringNodes[i]) + Diameter(graph, ringNodes[(i + 1) % ringNodes.Length])) / 2.0 + this.MinimalNodeDistance;
						needed = Math.Max(needed, chord / (2.0 * Math.Sin(Math.PI / ringNodes.Length)));
					}
				}
				radius = Math.Max(radius, needed);
			}
			else
			{
				radius = this.FixedRadius;
			}
			double step = 2.0 * Math.PI / list.Count;
			double angle = this.InitialAngle;
			for (INodeCursor cursor = list.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				graph.SetCenter(cursor.Node, radius * Math.Cos(angle), radius * Math.Sin(angle));
				angle += step;
			}
			return radius;
		}

		/// <summary>
		/// Puts the nodes on a circle as ApplyLayout does, around the centroid they had before.
		/// </summary>
		internal virtual void ApplyLayoutInPlace(INodeCursor nodes, double radius)
		{
			NodeList list = new NodeList(nodes);
			if (list.Count == 0)
			{
				return;
			}
			LayoutGraph graph = this.Graph ?? (LayoutGraph)list.GetFirstNode().Graph;
			Point2 center = Centroid(graph, list.GetNodeCursor());
			this.ApplyLayout(list.GetNodeCursor(), radius);
			for (INodeCursor cursor = list.GetNodeCursor(); cursor.IsValid; cursor.Advance())
			{
				graph.MoveBy(cursor.Node, center.XCoord, center.YCoord);
			}
		}

		private double Diameter(Vertex node)
		{
			return Diameter(this.Graph, node);
		}

		private static double Diameter(LayoutGraph graph, Vertex node)
		{
			double width = graph.GetWidth(node);
			double height = graph.GetHeight(node);
			return Math.Sqrt(width * width + height * height);
		}

		private Point2 Centroid(INodeCursor nodes)
		{
			return Centroid(this.Graph, nodes);
		}

		private static Point2 Centroid(LayoutGraph graph, INodeCursor nodes)
		{
			double x = 0.0;
			double y = 0.0;
			int count = 0;
			for (; nodes.IsValid; nodes.Advance())
			{
				x += graph.GetCenterX(nodes.Node);
				y += graph.GetCenterY(nodes.Node);
				count++;
			}
			return count == 0 ? new Point2(0.0, 0.0) : new Point2(x / count, y / count);
		}

		/// <summary>
		/// Orders the nodes by their angle around the anchor point, so a ring keeps the order the
		/// nodes already have.
		/// </summary>
		internal class AnchoredSequencer : IViewFactory
		{
			private Point2 anchor = new Point2(0.0, 0.0);

			public virtual Point2 GetAnchor()
			{
				return this.anchor;
			}

			public virtual void SetAnchor(Point2 point)
			{
				this.anchor = point;
			}

			public virtual INodeCursor ReduceGraph(Graph2 graph)
			{
				LayoutGraph layoutGraph = (LayoutGraph)graph;
				Vertex[] nodes = graph.GetNodeArray();
				double[] angles = new double[nodes.Length];
				for (int i = 0; i < nodes.Length; i++)
				{
					angles[i] = Math.Atan2(layoutGraph.GetCenterY(nodes[i]) - this.anchor.YCoord, layoutGraph.GetCenterX(nodes[i]) - this.anchor.XCoord);
				}
				Array.Sort(angles, nodes);
				return new NodeList(nodes).GetNodeCursor();
			}
		}
	}
}
